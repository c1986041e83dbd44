using System;
using UnityEngine;

/// <summary>
/// Hold-to-confirm on the cave controls: pressing the tk2dUIItem on this object fills the circle
/// over duration seconds, releasing before it is full stops it, and a full circle completes the
/// action.
/// </summary>
public class CaveUICircularProgressController : MonoBehaviour
{
	public tk2dClippedSprite progressFill;

	public float duration = 1f;

	public Action OnProgressStart;
	public Action OnProgressStop;
	public Action OnProgressCompleted;

	private tk2dUIItem uiItem;
	private float progress;
	private bool holding;
	private bool simulating;
	private float simulatedTarget;

	void Awake()
	{
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDown += OnButtonDown;
		uiItem.OnUp += OnButtonUp;
		ShowProgress(0f, false);
	}

	void OnDisable()
	{
		holding = false;
		simulating = false;
		ShowProgress(0f, false);
	}

	void Update()
	{
		if (!holding && !simulating)
		{
			return;
		}

		progress += Time.deltaTime / duration;

		if (simulating)
		{
			// The demonstration stops short of the target and never completes.
			if (progress >= simulatedTarget)
			{
				simulating = false;
				ShowProgress(0f, false);
			}
			else
			{
				ShowProgress(progress, true);
			}
			return;
		}

		if (progress >= 1f)
		{
			holding = false;
			ShowProgress(0f, false);
			if (OnProgressCompleted != null)
			{
				OnProgressCompleted();
			}
		}
		else
		{
			ShowProgress(progress, true);
		}
	}

	/// <summary>
	/// Fills the circle up to target (0 to 1) as a hold would, then hides it, without any event.
	/// </summary>
	public void SimulateProgress(float target)
	{
		if (holding)
		{
			return;
		}

		simulating = true;
		simulatedTarget = target;
		progress = 0f;
		ShowProgress(0f, true);
	}

	private void OnButtonDown()
	{
		simulating = false;
		holding = true;
		progress = 0f;
		ShowProgress(0f, true);

		if (OnProgressStart != null)
		{
			OnProgressStart();
		}
	}

	private void OnButtonUp()
	{
		if (!holding)
		{
			return;
		}

		holding = false;
		ShowProgress(0f, false);

		if (OnProgressStop != null)
		{
			OnProgressStop();
		}
	}

	private void ShowProgress(float value, bool show)
	{
		progressFill.gameObject.SetActive(show);
		progressFill.clipTopRight = new Vector2(value, progressFill._clipTopRight.y);
	}
}
