using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The volcano's looks: smoke before an eruption, a shake just before it, then the eruption clip.
/// OnEruptionSpawn comes at the clip's event frame (or its end, for a clip without one), when the
/// rocks fly; OnEruptionComplete at the clip's end, when the volcano is back at rest.
/// </summary>
public class VolcanoAnimationController : MonoBehaviour
{
	public tk2dSpriteAnimator volcanoAnimator;
	public tk2dSpriteAnimator smokeAnimator;

	public string idleClip = "Idle";
	public string shakeClip = "Shake";
	public string eruptionClip = "Eruption";
	public string smokeClip = "Smoke";

	public Action OnEruptionSpawn;
	public Action OnEruptionComplete;
	public Action OnShakeComplete;

	private bool erupting;
	private bool spawned;
	private Coroutine shaking;

	void Awake()
	{
		if (volcanoAnimator == null)
		{
			volcanoAnimator = GetComponent<tk2dSpriteAnimator>();
		}
	}

	void OnEnable()
	{
		volcanoAnimator.AnimationEventTriggered += OnVolcanoAnimationEvent;
		volcanoAnimator.AnimationCompleted += OnVolcanoAnimationCompleted;
	}

	void OnDisable()
	{
		volcanoAnimator.AnimationEventTriggered -= OnVolcanoAnimationEvent;
		volcanoAnimator.AnimationCompleted -= OnVolcanoAnimationCompleted;
	}

	public void PlaySmoke(bool play)
	{
		if (smokeAnimator == null)
		{
			return;
		}

		smokeAnimator.gameObject.SetActive(play);
		if (play)
		{
			smokeAnimator.Play(smokeClip);
		}
		else
		{
			smokeAnimator.Stop();
		}
	}

	/// <summary>
	/// Shakes for duration seconds, then raises OnShakeComplete.
	/// </summary>
	public void PlayShakeAnimation(float duration)
	{
		if (shaking != null)
		{
			StopCoroutine(shaking);
		}
		volcanoAnimator.Play(shakeClip);
		shaking = StartCoroutine(Shake(duration));
	}

	private IEnumerator Shake(float duration)
	{
		yield return new WaitForSeconds(duration);

		shaking = null;
		if (!erupting)
		{
			volcanoAnimator.Play(idleClip);
		}
		if (OnShakeComplete != null)
		{
			OnShakeComplete();
		}
	}

	/// <summary>
	/// A shake still going ends here.
	/// </summary>
	public void PlayEruption()
	{
		erupting = true;
		if (shaking != null)
		{
			StopCoroutine(shaking);
			shaking = null;
			if (OnShakeComplete != null)
			{
				OnShakeComplete();
			}
		}
		spawned = false;
		volcanoAnimator.Play(eruptionClip);
	}

	private void OnVolcanoAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{
		if (erupting && clip.name == eruptionClip)
		{
			Spawn();
		}
	}

	private void OnVolcanoAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if (!erupting || clip.name != eruptionClip)
		{
			return;
		}

		Spawn();
		erupting = false;
		PlaySmoke(false);
		volcanoAnimator.Play(idleClip);

		if (OnEruptionComplete != null)
		{
			OnEruptionComplete();
		}
	}

	private void Spawn()
	{
		if (spawned)
		{
			return;
		}
		spawned = true;
		if (OnEruptionSpawn != null)
		{
			OnEruptionSpawn();
		}
	}
}
