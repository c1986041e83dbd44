using System;
using UnityEngine;

/// <summary>
/// Counts a god ability's cooldown down in game time, showing the seconds left on cooldownText
/// (blank when ready), and tells OnCooldownEnd when it runs out. StopCooldown ends it without
/// telling; FastForwardCooldown takes seconds off it.
/// </summary>
public class AbilityCooldownController : MonoBehaviour
{
	public tk2dTextMesh cooldownText;

	public Action OnCooldownEnd;

	private float remaining;
	private bool running;

	public void StartCooldown(float cooldown)
	{
		remaining = cooldown;
		running = true;
		ShowRemaining();
	}

	public void StopCooldown()
	{
		running = false;
		remaining = 0f;
		ShowRemaining();
	}

	public void FastForwardCooldown(float seconds)
	{
		remaining -= seconds;
	}

	private void Update()
	{
		if (!running)
		{
			return;
		}

		remaining -= Time.deltaTime;
		if (remaining <= 0f)
		{
			StopCooldown();
			if (OnCooldownEnd != null)
			{
				OnCooldownEnd();
			}
			return;
		}
		ShowRemaining();
	}

	private void ShowRemaining()
	{
		cooldownText.text = running ? Mathf.CeilToInt(remaining).ToString() : string.Empty;
		cooldownText.Commit();
	}
}
