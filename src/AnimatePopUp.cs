using System;
using System.Collections;
using UnityEngine;

// Opens its popup by sliding it up from below the screen to its place and closes it by sliding it
// back down, in real time so it also plays while the game is paused; OnOpenPopUpFinished and
// OnClosePopUpFinished are called at the ends. The popup keeps its size, so what its code adds to it
// while it opens keeps its own size too.
public class AnimatePopUp : MonoBehaviour
{
	public float openDuration = 0.3f;
	public float closeDuration = 0.2f;

	public Action OnOpenPopUpFinished;
	public Action OnClosePopUpFinished;

	public float slideDistance = 768f;

	private Coroutine running;

	// Opens at the place the popup has when asked.
	public void OpenPopUp()
	{
		Vector3 place = transform.localPosition;
		Animate(place + Vector3.down * slideDistance, place, openDuration, true);
	}

	public void ClosePopUp()
	{
		Animate(transform.localPosition, transform.localPosition + Vector3.down * slideDistance, closeDuration, false);
	}

	private void Animate(Vector3 from, Vector3 to, float duration, bool opening)
	{
		if (running != null)
		{
			StopCoroutine(running);
		}
		running = StartCoroutine(Slide(from, to, duration, opening));
	}

	private IEnumerator Slide(Vector3 from, Vector3 to, float duration, bool opening)
	{
		transform.localPosition = from;
		float elapsed = 0f;
		float last = Time.realtimeSinceStartup;
		while (elapsed < duration)
		{
			yield return null;
			float now = Time.realtimeSinceStartup;
			elapsed += now - last;
			last = now;
			transform.localPosition = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
		}
		transform.localPosition = to;
		running = null;
		Action finished = opening ? OnOpenPopUpFinished : OnClosePopUpFinished;
		if (finished != null)
		{
			finished();
		}
	}
}
