using System;
using System.Collections;
using UnityEngine;

// Opens its popup by growing it from nothing to its size and closes it by shrinking it back, in
// real time so it also plays while the game is paused; OnOpenPopUpFinished and
// OnClosePopUpFinished are called at the ends.
public class AnimatePopUp : MonoBehaviour
{
	public float openDuration = 0.3f;
	public float closeDuration = 0.2f;

	public Action OnOpenPopUpFinished;
	public Action OnClosePopUpFinished;

	private Vector3 openScale;
	private Coroutine running;

	private void Awake()
	{
		openScale = transform.localScale;
	}

	public void OpenPopUp()
	{
		Animate(Vector3.zero, openScale, openDuration, true);
	}

	public void ClosePopUp()
	{
		Animate(transform.localScale, Vector3.zero, closeDuration, false);
	}

	private void Animate(Vector3 from, Vector3 to, float duration, bool opening)
	{
		if (running != null)
		{
			StopCoroutine(running);
		}
		running = StartCoroutine(Scale(from, to, duration, opening));
	}

	private IEnumerator Scale(Vector3 from, Vector3 to, float duration, bool opening)
	{
		transform.localScale = from;
		float elapsed = 0f;
		float last = Time.realtimeSinceStartup;
		while (elapsed < duration)
		{
			yield return null;
			float now = Time.realtimeSinceStartup;
			elapsed += now - last;
			last = now;
			transform.localScale = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
		}
		transform.localScale = to;
		running = null;
		Action finished = opening ? OnOpenPopUpFinished : OnClosePopUpFinished;
		if (finished != null)
		{
			finished();
		}
	}
}
