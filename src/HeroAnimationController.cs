using System;
using UnityEngine;

/// <summary>
/// Plays the hero's clips on its tk2dSpriteAnimator and reports what happens in them. Side clips
/// are drawn facing west; east mirrors them. An attack clip lands at its "AttackLanded" frame
/// event, a throw clip lets the rock go at its "ThrowProjectile" frame event; a clip without that
/// event does it when it ends. After an attack or a throw the hero stands idle facing the same
/// way.
/// </summary>
[RequireComponent(typeof(tk2dSpriteAnimator))]
public class HeroAnimationController : MonoBehaviour
{
	public const string IDLE_FRONT = "IdleFront";
	public const string IDLE_BACK = "IdleBack";
	public const string IDLE_SIDE = "IdleSide";
	public const string MOVE_FRONT = "WalkFront";
	public const string MOVE_BACK = "WalkBack";
	public const string MOVE_SIDE = "WalkSide";
	public const string ATTACK_SIDE = "AttackSide";
	public const string THROW_FRONT = "ThrowFront";
	public const string THROW_BACK = "ThrowBack";
	public const string THROW_SIDE = "ThrowSide";
	public const string DANCE = "Dance";
	public const string WAVE = "Wave";
	public const string HURT = "Hurt";

	public const string EVENT_ATTACK_LANDED = "AttackLanded";
	public const string EVENT_THROW_PROJECTILE = "ThrowProjectile";

	/// <summary>
	/// Names reported through OnAnimationChanged.
	/// </summary>
	public const string MoveNorthAnimation = "MoveNorthAnimation";
	public const string MoveEastAnimation = "MoveEastAnimation";
	public const string MoveWestAnimation = "MoveWestAnimation";
	public const string MoveSouthAnimation = "MoveSouthAnimation";
	public const string IdleNorthAnimation = "IdleNorthAnimation";
	public const string IdleEastAnimation = "IdleEastAnimation";
	public const string IdleWestAnimation = "IdleWestAnimation";
	public const string IdleSouthAnimation = "IdleSouthAnimation";
	public const string AttackEastAnimation = "AttackEastAnimation";
	public const string AttackWestAnimation = "AttackWestAnimation";
	public const string ThrowAnimation = "ThrowAnimation";
	public const string DanceAnimation = "DanceAnimation";
	public const string WaveAnimation = "WaveAnimation";
	public const string HurtAnimation = "HurtAnimation";

	public Action<string> OnAnimationChanged;
	public Action<string> OnAnimationComplete;
	public Action<string> OnAttackAnimationLanded;
	public Action OnThrowProjectile;
	public Action OnThrowAttackCompleted;

	private tk2dSpriteAnimator animator;
	private Direction facing = Direction.South;
	private bool attacking;
	private bool throwing;
	private bool eventFired;
	private int plays;

	void Awake()
	{
		animator = GetComponent<tk2dSpriteAnimator>();
	}

	void OnEnable()
	{
		animator.AnimationEventTriggered += AnimationEventDelegate;
		animator.AnimationCompleted += AnimationCompleteDelegate;
	}

	void OnDisable()
	{
		animator.AnimationEventTriggered -= AnimationEventDelegate;
		animator.AnimationCompleted -= AnimationCompleteDelegate;
	}

	public void PlayIdleNorth()
	{
		Play(IDLE_BACK, Direction.North, IdleNorthAnimation);
	}

	public void PlayIdleEast()
	{
		Play(IDLE_SIDE, Direction.East, IdleEastAnimation);
	}

	public void PlayIdleWest()
	{
		Play(IDLE_SIDE, Direction.West, IdleWestAnimation);
	}

	public void PlayIdleSouth()
	{
		Play(IDLE_FRONT, Direction.South, IdleSouthAnimation);
	}

	public void PlayMoveNorth()
	{
		Play(MOVE_BACK, Direction.North, MoveNorthAnimation);
	}

	public void PlayMoveEast()
	{
		Play(MOVE_SIDE, Direction.East, MoveEastAnimation);
	}

	public void PlayMoveWest()
	{
		Play(MOVE_SIDE, Direction.West, MoveWestAnimation);
	}

	public void PlayMoveSouth()
	{
		Play(MOVE_FRONT, Direction.South, MoveSouthAnimation);
	}

	public void PlayAttackEast()
	{
		Play(ATTACK_SIDE, Direction.East, AttackEastAnimation);
		attacking = true;
	}

	public void PlayAttackWest()
	{
		Play(ATTACK_SIDE, Direction.West, AttackWestAnimation);
		attacking = true;
	}

	public void PlayThrowSideRight()
	{
		PlayThrow(THROW_SIDE, Direction.East);
	}

	public void PlayThrowSideLeft()
	{
		PlayThrow(THROW_SIDE, Direction.West);
	}

	/// <summary>
	/// The back and front throws lean left or right; the right ones mirror the clip.
	/// </summary>
	public void PlayThrowBackRight()
	{
		PlayThrow(THROW_BACK, Direction.North, true);
	}

	public void PlayThrowBackLeft()
	{
		PlayThrow(THROW_BACK, Direction.North, false);
	}

	public void PlayThrowFrontRight()
	{
		PlayThrow(THROW_FRONT, Direction.South, true);
	}

	public void PlayThrowFrontLeft()
	{
		PlayThrow(THROW_FRONT, Direction.South, false);
	}

	public void PlayDance()
	{
		Play(DANCE, facing, DanceAnimation);
	}

	public void PlayWave()
	{
		Play(WAVE, facing, WaveAnimation);
	}

	/// <summary>
	/// The knocked-out hero lying down; played by HeroHurtHandler.
	/// </summary>
	public void PlayHurt()
	{
		Play(HURT, facing, HurtAnimation);
	}

	private void PlayThrow(string clip, Direction direction, bool flip)
	{
		Play(clip, direction, ThrowAnimation, flip);
		throwing = true;
	}

	private void PlayThrow(string clip, Direction direction)
	{
		PlayThrow(clip, direction, direction == Direction.East);
	}

	private void Play(string clip, Direction direction, string animationName)
	{
		Play(clip, direction, animationName, direction == Direction.East);
	}

	/// <summary>
	/// Restarts the clip from its first frame, so back-to-back attacks each play in full.
	/// </summary>
	private void Play(string clip, Direction direction, string animationName, bool flip)
	{
		plays++;
		attacking = false;
		throwing = false;
		eventFired = false;
		facing = direction;

		if (animator.Sprite != null)
		{
			animator.Sprite.FlipX = flip;
		}

		animator.Stop();
		animator.Play(clip);

		if (OnAnimationChanged != null)
		{
			OnAnimationChanged(animationName);
		}
	}

	private void AnimationEventDelegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNum)
	{
		tk2dSpriteAnimationFrame frame = clip.frames[frameNum];
		if (frame.eventInfo == null)
		{
			return;
		}

		if (attacking && frame.eventInfo.Equals(EVENT_ATTACK_LANDED))
		{
			eventFired = true;
			if (OnAttackAnimationLanded != null)
			{
				OnAttackAnimationLanded(clip.name);
			}
		}
		else if (throwing && frame.eventInfo.Equals(EVENT_THROW_PROJECTILE))
		{
			eventFired = true;
			if (OnThrowProjectile != null)
			{
				OnThrowProjectile();
			}
		}
	}

	private void AnimationCompleteDelegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		bool attackEnded = attacking;
		bool throwEnded = throwing;
		int play = plays;

		if (attackEnded && !eventFired && OnAttackAnimationLanded != null)
		{
			OnAttackAnimationLanded(clip.name);
		}

		if (throwEnded && !eventFired && OnThrowProjectile != null)
		{
			OnThrowProjectile();
		}

		if (OnAnimationComplete != null)
		{
			OnAnimationComplete(clip.name);
		}

		if (throwEnded && OnThrowAttackCompleted != null)
		{
			OnThrowAttackCompleted();
		}

		// A handler may have started another clip; only a finished attack or throw goes back to
		// idle.
		if ((attackEnded || throwEnded) && play == plays)
		{
			PlayIdle();
		}
	}

	private void PlayIdle()
	{
		switch (facing)
		{
			case Direction.North:
				PlayIdleNorth();
				break;
			case Direction.East:
				PlayIdleEast();
				break;
			case Direction.West:
				PlayIdleWest();
				break;
			default:
				PlayIdleSouth();
				break;
		}
	}
}
