/*
 * Each directional method sets the sprite's flip, then hands the clip name to Play, which records
 * whether it is a death clip, starts it and reports it with the flips just set. When the animator
 * reports a clip complete, that record decides whether OnDeathAnimationComplete is raised.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays a monster's clips on its tk2dSpriteAnimator: moving and dying in four directions (east
/// is the side clip flipped). Every clip played is reported through OnAnimationChanged, so other
/// peers can play it too; OnDeathAnimationComplete fires when a death clip ends.
/// </summary>
[RequireComponent(typeof(tk2dSpriteAnimator))]
public class MonsterAnimationController : MonoBehaviour, IMonsterAnimation
{
	/// <summary>
	/// Public instance fields, so each instance can name its own clips instead of these defaults.
	/// </summary>
	public string MOVE_FRONT_ANIMATION = "MoveFront";
	public string MOVE_BACK_ANIMATION = "MoveBack";
	public string MOVE_SIDE_ANIMATION = "MoveSide";
	public string DEATH_FRONT_ANIMATION = "DeathFront";
	public string DEATH_BACK_ANIMATION = "DeathBack";
	public string DEATH_SIDE_ANIMATION = "DeathSide";
	public string BATTLE_DEATH_FRONT_ANIMATION = "BattleDeathFront";
	public string BATTLE_DEATH_BACK_ANIMATION = "BattleDeathBack";
	public string BATTLE_DEATH_SIDE_ANIMATION = "BattleDeathSide";

	/// <summary>
	/// Clip name and the sprite's flips.
	/// </summary>
	public Action<string, bool, bool> OnAnimationChanged;
	public Action OnAnimationStopped;
	public Action OnAnimationPaused;
	public Action OnAnimationResumed;
	public MonsterAnimationDelegate OnDeathAnimationComplete;

	public tk2dSpriteAnimator animator;

	/// <summary>
	/// True while the last clip started through Play is a death clip; it alone separates death
	/// completions from all others.
	/// </summary>
	private bool playingDeath;

	protected virtual void Awake()
	{
		// An animator set in the Inspector wins; otherwise the one RequireComponent puts on this
		// object is used.
		if (animator == null)
		{
			animator = GetComponent<tk2dSpriteAnimator>();
		}
	}

	protected virtual void OnEnable()
	{
		// Cleared on enable so a death clip cut short by disabling does not raise
		// OnDeathAnimationComplete when a later clip completes. Awake has already run, so animator
		// is set.
		playingDeath = false;
		animator.AnimationEventTriggered += AnimationEventDelegate;
		animator.AnimationCompleted += AnimationCompleteDelegate;
	}

	protected virtual void OnDisable()
	{
		animator.AnimationEventTriggered -= AnimationEventDelegate;
		animator.AnimationCompleted -= AnimationCompleteDelegate;
	}

	/// <summary>
	/// Frame events of the clips; subclasses add theirs.
	/// </summary>
	protected virtual void AnimationEventDelegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNum)
	{
	}

	private void AnimationCompleteDelegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		if (playingDeath)
		{
			// Cleared before the callback, so a callback that starts another death clip keeps the
			// new flag set.
			playingDeath = false;
			if (OnDeathAnimationComplete != null)
			{
				OnDeathAnimationComplete();
			}
		}
	}

	/// <summary>
	/// Plays a clip as another peer reported it.
	/// </summary>
	public void PlayAnimation(string animationName, bool flippedX, bool flippedY)
	{
		// Neither reports the clip nor touches playingDeath, so a replay is not echoed back to
		// peers and does not arm the death callback.
		animator.Sprite.FlipX = flippedX;
		animator.Sprite.FlipY = flippedY;
		animator.Play(animationName);
	}

	protected void AnimationChanged(string animationName)
	{
		if (OnAnimationChanged != null)
		{
			OnAnimationChanged(animationName, animator.Sprite.FlipX, animator.Sprite.FlipY);
		}
	}

	public void FlipX()
	{
		animator.Sprite.FlipX = true;
	}

	public void UnFlipX()
	{
		animator.Sprite.FlipX = false;
	}

	public void Pause()
	{
		animator.Pause();
		if (OnAnimationPaused != null)
		{
			OnAnimationPaused();
		}
	}

	public void Resume()
	{
		animator.Resume();
		if (OnAnimationResumed != null)
		{
			OnAnimationResumed();
		}
	}

	public void Stop()
	{
		animator.Stop();
		if (OnAnimationStopped != null)
		{
			OnAnimationStopped();
		}
	}

	private void Play(string clipName, bool death)
	{
		// Playing a move clip clears the flag, so a death clip interrupted by movement raises
		// nothing.
		playingDeath = death;
		animator.Play(clipName);
		AnimationChanged(clipName);
	}

	public void PlayMoveNorth()
	{
		Play(MOVE_BACK_ANIMATION, false);
	}

	public void PlayMoveEast()
	{
		// Flip first: AnimationChanged reads the flips, so setting them after Play would report
		// the old ones.
		FlipX();
		Play(MOVE_SIDE_ANIMATION, false);
	}

	public void PlayMoveWest()
	{
		UnFlipX();
		Play(MOVE_SIDE_ANIMATION, false);
	}

	public void PlayMoveSouth()
	{
		Play(MOVE_FRONT_ANIMATION, false);
	}

	public void PlayDeathNorth()
	{
		Play(DEATH_BACK_ANIMATION, true);
	}

	public void PlayDeathEast()
	{
		FlipX();
		Play(DEATH_SIDE_ANIMATION, true);
	}

	public void PlayDeathWest()
	{
		UnFlipX();
		Play(DEATH_SIDE_ANIMATION, true);
	}

	public void PlayDeathSouth()
	{
		Play(DEATH_FRONT_ANIMATION, true);
	}

	public void PlayBattleDeathNorth()
	{
		Play(BATTLE_DEATH_BACK_ANIMATION, true);
	}

	public void PlayBattleDeathEast()
	{
		FlipX();
		Play(BATTLE_DEATH_SIDE_ANIMATION, true);
	}

	public void PlayBattleDeathWest()
	{
		UnFlipX();
		Play(BATTLE_DEATH_SIDE_ANIMATION, true);
	}

	public void PlayBattleDeathSouth()
	{
		Play(BATTLE_DEATH_FRONT_ANIMATION, true);
	}
}
