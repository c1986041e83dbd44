using System;
using UnityEngine;

/// <summary>
/// A waypoint of the level builder: shows its number in its path's colour. A double tap on it asks
/// for the linker that joins it to a waypoint of another path.
/// </summary>
public class WaypointScript : MonoBehaviour
{
	public tk2dSprite sprite;
	public tk2dTextMesh numberText;
	public tk2dUIItem button;
	public float doubleTapTime = 0.5f;

	public Action<WaypointScript> OnSpawnWaypointLinker;

	private float lastTapTime = -1.0f;

	private void OnEnable()
	{
		button.OnClick += OnTap;
	}

	private void OnDisable()
	{
		button.OnClick -= OnTap;
	}

	public void SetText(string text)
	{
		numberText.text = text;
		numberText.Commit();
	}

	public void SetColor(Color color)
	{
		sprite.color = color;
	}

	private void OnTap()
	{
		float now = Time.realtimeSinceStartup;
		if (lastTapTime >= 0.0f && now - lastTapTime <= doubleTapTime)
		{
			lastTapTime = -1.0f;
			if (OnSpawnWaypointLinker != null)
			{
				OnSpawnWaypointLinker(this);
			}
		}
		else
		{
			lastTapTime = now;
		}
	}
}
