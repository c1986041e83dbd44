using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's projectile from launch to impact: the fly clip while its BezierCurve carries it, then
/// at the curve's end the hit (EvenUnitHitTarget with its instance id and location, and
/// OnAnimationPlay for an area damage on it) and the hit clip, after which it is handed back
/// through OnDestroyProjectile, or told OnDestroyProjectile when nobody took it.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(tk2dSpriteAnimator))]
[RequireComponent(typeof(BezierCurve))]
public class ProjectileAnimationController : MonoBehaviour
{
	public string flyClipName = "Fly";
	public string hitClipName = "Hit";

	public Action<GameObject> OnDestroyProjectile;
	public Action<string> OnPlayClip;
	public Action<int> OnChangeSprite;

	private tk2dSprite sprite;
	private tk2dSpriteAnimator animator;
	private BezierCurve bezierCurve;
	private int flySpriteId;
	private bool flying;
	private bool hitting;

	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
		animator = GetComponent<tk2dSpriteAnimator>();
		bezierCurve = GetComponent<BezierCurve>();
		flySpriteId = sprite.spriteId;
		animator.AnimationCompleted += OnAnimationCompleted;
		bezierCurve.OnCurveCompleted += OnCurveCompleted;
	}

	void OnDisable()
	{
		flying = false;
		hitting = false;
	}

	/// <summary>
	/// Makes a new or reused projectile ready to fly: its first sprite and the fly clip.
	/// </summary>
	public void Refresh()
	{
		flying = true;
		hitting = false;

		sprite.SetSprite(flySpriteId);
		if (OnChangeSprite != null)
		{
			OnChangeSprite(flySpriteId);
		}

		PlayClip(flyClipName);
	}

	private void OnCurveCompleted(BezierCurve curve)
	{
		if (!flying)
		{
			return;
		}

		flying = false;
		hitting = true;

		Dictionary<string, object> hitData = new Dictionary<string, object>();
		hitData["id"] = gameObject.GetInstanceID();
		hitData["location"] = transform.position;
		Messenger<Dictionary<string, object>>.Broadcast("EvenUnitHitTarget", hitData, MessengerMode.DONT_REQUIRE_LISTENER);
		gameObject.SendMessage("OnAnimationPlay", SendMessageOptions.DontRequireReceiver);

		PlayClip(hitClipName);
	}

	private void PlayClip(string clipName)
	{
		animator.Play(clipName);
		if (OnPlayClip != null)
		{
			OnPlayClip(clipName);
		}
	}

	private void OnAnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		if (!hitting || clip.name != hitClipName)
		{
			return;
		}

		hitting = false;
		if (OnDestroyProjectile != null)
		{
			OnDestroyProjectile(gameObject);
		}
		else
		{
			gameObject.SendMessage("OnDestroyProjectile", SendMessageOptions.DontRequireReceiver);
		}
	}
}
