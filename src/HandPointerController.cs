using System;
using UnityEngine;

/// <summary>
/// A pointing hand that taps: Play runs its tap clip once, or over and over while Loop is set.
/// The clip's event at the moment the finger touches calls OnFingerTap, which raises
/// OnFingerTapMade.
/// </summary>
public class HandPointerController : MonoBehaviour
{
	public Animation pointerAnimation;
	public string tapClipName = "HandPointerTap";
	public bool Loop;

	public event Action OnFingerTapMade;

	public void Play(bool ignoreTimeScale = false)
	{
		StopAllCoroutines();
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(pointerAnimation, tapClipName, ignoreTimeScale, null, Loop ? WrapMode.Loop : WrapMode.Once));
	}

	public void Stop()
	{
		StopAllCoroutines();
		pointerAnimation.Stop();
	}

	/// <summary>
	/// Animation event of the tap clip.
	/// </summary>
	void OnFingerTap()
	{
		if (OnFingerTapMade != null)
		{
			OnFingerTapMade();
		}
	}
}
