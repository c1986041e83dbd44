using System;
using UnityEngine;

/// <summary>
/// Plays a melee unit's clips. A clip's name is its base name below plus the colour suffix (""
/// for Normal, "Red", "Gold"); east is the side clip flipped. The attack hit lands on the attack
/// clip's "UnitAttacked" frame event, or at the clip's end when the clip has none; the end of the
/// death clip (or its "OnDead" event) reports the death.
/// </summary>
[RequireComponent(typeof(tk2dSpriteAnimator))]
public class UnitMeleeAnimationController : MonoBehaviour, IUnitAnimation
{
	public enum AnimationType
	{
		Normal = 1,
		Red,
		Gold
	}

	public const string MOVE_FRONT_ANIMATION = "WalkFront";
	public const string MOVE_BACK_ANIMATION = "WalkBack";
	public const string MOVE_SIDE_ANIMATION = "WalkSide";
	public const string ATTACK_SIDE_ANIMATION = "AttackSide";
	public const string SHEATH_SIDE_ANIMATION = "SheathSide";
	public const string IDLE_ANIMATION = "Idle";
	public const string DEATH_ANIMATION = "Death";

	/// <summary>
	/// Names reported through OnAnimationChanged and taken by PlayAnimation.
	/// </summary>
	public const string MoveNorthAnimation = "MoveNorthAnimation";
	public const string MoveEastAnimation = "MoveEastAnimation";
	public const string MoveWestAnimation = "MoveWestAnimation";
	public const string MoveSouthAnimation = "MoveSouthAnimation";
	public const string AttackEastAnimation = "AttackEastAnimation";
	public const string AttackWestAnimation = "AttackWestAnimation";
	public const string SheathAnimation = "SheathAnimation";
	public const string IdleAnimation = "IdleAnimation";
	public const string DeathAnimation = "DeathAnimation";

	public Action<string> OnAnimationChanged;
	public Action OnAttacked;
	public Action OnAttackAnimationCompleted;
	public Action OnDeathAnimationCompleted;

	private tk2dSpriteAnimator animator;
	private AnimationType animType = AnimationType.Normal;
	private string currentClip = string.Empty;
	private bool attacking;
	private bool hitLanded;
	private bool dying;

	public AnimationType AnimType
	{
		get { return animType; }
		set
		{
			if (animType == value)
			{
				return;
			}
			animType = value;
			// The clip goes on from the same frame in the new colours.
			if (currentClip != string.Empty)
			{
				animator.PlayFromFrame(currentClip + Suffix, animator.CurrentFrame);
			}
		}
	}

	private string Suffix
	{
		get
		{
			switch (animType)
			{
				case AnimationType.Red:
					return "Red";
				case AnimationType.Gold:
					return "Gold";
				default:
					return string.Empty;
			}
		}
	}

	void Awake()
	{
		animator = GetComponent<tk2dSpriteAnimator>();
	}

	void OnEnable()
	{
		animator.AnimationEventTriggered += OnAnimationEvent;
		animator.AnimationCompleted += OnAnimationCompleted;
	}

	void OnDisable()
	{
		animator.AnimationEventTriggered -= OnAnimationEvent;
		animator.AnimationCompleted -= OnAnimationCompleted;
		currentClip = string.Empty;
		attacking = false;
		dying = false;
	}

	public void PauseAnimation(bool pause)
	{
		if (pause)
		{
			animator.Pause();
		}
		else
		{
			animator.Resume();
		}
	}

	/// <summary>
	/// Plays one of the names reported by OnAnimationChanged; other names are ignored.
	/// </summary>
	public void PlayAnimation(string animationName)
	{
		switch (animationName)
		{
			case MoveNorthAnimation:
				PlayMoveNorth();
				break;
			case MoveEastAnimation:
				PlayMoveEast();
				break;
			case MoveWestAnimation:
				PlayMoveWest();
				break;
			case MoveSouthAnimation:
				PlayMoveSouth();
				break;
			case AttackEastAnimation:
				PlayAttackEast();
				break;
			case AttackWestAnimation:
				PlayAttackWest();
				break;
			case SheathAnimation:
				PlaySheath();
				break;
			case IdleAnimation:
				PlayIdle();
				break;
			case DeathAnimation:
				PlayDeath();
				break;
		}
	}

	public void PlayMoveNorth()
	{
		Play(MOVE_BACK_ANIMATION, MoveNorthAnimation, false);
	}

	public void PlayMoveEast()
	{
		animator.Sprite.FlipX = true;
		Play(MOVE_SIDE_ANIMATION, MoveEastAnimation, false);
	}

	public void PlayMoveWest()
	{
		animator.Sprite.FlipX = false;
		Play(MOVE_SIDE_ANIMATION, MoveWestAnimation, false);
	}

	public void PlayMoveSouth()
	{
		Play(MOVE_FRONT_ANIMATION, MoveSouthAnimation, false);
	}

	public void PlayAttackEast()
	{
		animator.Sprite.FlipX = true;
		PlayAttack(AttackEastAnimation);
	}

	public void PlayAttackWest()
	{
		animator.Sprite.FlipX = false;
		PlayAttack(AttackWestAnimation);
	}

	public void PlaySheath()
	{
		Play(SHEATH_SIDE_ANIMATION, SheathAnimation, true);
	}

	public void PlayIdle()
	{
		Play(IDLE_ANIMATION, IdleAnimation, false);
	}

	public void PlayDeath()
	{
		Play(DEATH_ANIMATION, DeathAnimation, true, false, true);
	}

	private void PlayAttack(string animationName)
	{
		Play(ATTACK_SIDE_ANIMATION, animationName, true, true, false);
	}

	private void Play(string clip, string animationName, bool restart)
	{
		Play(clip, animationName, restart, false, false);
	}

	/// <summary>
	/// A clip already playing is left running unless restart is set. The state is set before the
	/// clip starts, because a clip raises its first frame's event as it starts.
	/// </summary>
	private void Play(string clip, string animationName, bool restart, bool attack, bool death)
	{
		if (!restart && clip == currentClip && animator.Playing)
		{
			return;
		}

		currentClip = clip;
		attacking = attack;
		hitLanded = false;
		dying = death;

		animator.Stop();
		animator.Play(clip + Suffix);

		if (OnAnimationChanged != null)
		{
			OnAnimationChanged(animationName);
		}
	}

	private void OnAnimationEvent(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNum)
	{
		string eventInfo = clip.frames[frameNum].eventInfo;

		if (eventInfo == "UnitAttacked")
		{
			LandHit();
		}
		else if (eventInfo == "AttackCompleted")
		{
			FinishAttack();
		}
		else if (eventInfo == "OnDead")
		{
			FinishDeath();
		}
	}

	private void OnAnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		if (attacking)
		{
			FinishAttack();
		}
		else if (dying)
		{
			FinishDeath();
		}
	}

	private void LandHit()
	{
		if (!attacking || hitLanded)
		{
			return;
		}

		hitLanded = true;
		if (OnAttacked != null)
		{
			OnAttacked();
		}
	}

	private void FinishAttack()
	{
		LandHit();

		// The hit may have started another clip, which ends this attack without completing it.
		if (!attacking)
		{
			return;
		}

		attacking = false;
		if (OnAttackAnimationCompleted != null)
		{
			OnAttackAnimationCompleted();
		}
	}

	private void FinishDeath()
	{
		if (!dying)
		{
			return;
		}

		dying = false;
		if (OnDeathAnimationCompleted != null)
		{
			OnDeathAnimationCompleted();
		}
	}
}
