using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Slides the item HUD's panel up by sliderHeight to show the items and back down to hide them, in
/// real time so it works while the game is paused, telling OnMoveUpComplete or OnMoveDownComplete
/// at the end. The layout sets sliderHeight and backgroundFixedClipY (the clip of the background
/// for the items shown) for the items unlocked.
/// </summary>
public class ItemMainHudSlider : MonoBehaviour
{
	public float sliderHeight;
	public float backgroundFixedClipY;
	public float duration = 0.25f;

	public Action OnMoveUpComplete;
	public Action OnMoveDownComplete;

	private float downY;

	private void Awake()
	{
		downY = transform.localPosition.y;
	}

	public void MoveUp()
	{
		StopAllCoroutines();
		StartCoroutine(Slide(downY + sliderHeight, true));
	}

	public void MoveDown()
	{
		StopAllCoroutines();
		StartCoroutine(Slide(downY, false));
	}

	private IEnumerator Slide(float toY, bool up)
	{
		float fromY = transform.localPosition.y;
		for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
		{
			SetY(Mathf.Lerp(fromY, toY, time / duration));
			yield return null;
		}
		SetY(toY);

		Action completed = up ? OnMoveUpComplete : OnMoveDownComplete;
		if (completed != null)
		{
			completed();
		}
	}

	private void SetY(float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}
}
