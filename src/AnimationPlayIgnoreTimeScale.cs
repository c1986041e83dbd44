using System;
using System.Collections;
using UnityEngine;

public static class AnimationPlayIgnoreTimeScale
{
	// Plays the clip as a coroutine (start it with StartCoroutine). With ignoreTimeScale the clip
	// advances in real time, so it plays while the game is paused. onComplete is called when a clip
	// played once has ended; a looping clip goes on until the animation is stopped.
	public static IEnumerator Play(Animation animation, string clipName, bool ignoreTimeScale, Action onComplete, WrapMode wrapMode)
	{
		AnimationState state = animation[clipName];
		state.wrapMode = wrapMode;
		animation.Play(clipName);
		if (!ignoreTimeScale)
		{
			while (animation != null && animation.IsPlaying(clipName))
			{
				yield return null;
			}
		}
		else
		{
			float progress = 0f;
			float last = Time.realtimeSinceStartup;
			while (true)
			{
				yield return null;
				if (animation == null || (wrapMode == WrapMode.Loop && !state.enabled))
				{
					yield break;
				}
				float now = Time.realtimeSinceStartup;
				progress += now - last;
				last = now;
				if (progress >= state.length)
				{
					if (wrapMode != WrapMode.Loop)
					{
						if (wrapMode != WrapMode.ClampForever)
						{
							animation.Stop(clipName);
						}
						break;
					}
					progress = state.length > 0f ? progress % state.length : 0f;
				}
				state.time = progress;
				animation.Sample();
			}
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
