/*
 * Plays directional melee attack and idle sprite animations for a monster and turns tk2d frame
 * events into callbacks. The base class handles each event first; then a frame tagged
 * "MonsterAttacked" raises OnAttacked and one tagged "AttackCompleted" raises
 * OnAttackAnimationComplete. East and west share one side clip, mirrored by FlipX for east and
 * UnFlipX for west. Skidding pauses and resumes the animator through the ISkid methods.
 */
using System;
using UnityEngine;

public class MonsterMeleeAnimationController : MonsterAnimationController, ISkid {
	public MonsterAnimationDelegate OnAttacked;
	public MonsterAnimationDelegate OnAttackAnimationComplete;	
	public string ATTACK_FRONT_ANIMATION = "Attack";
	public string ATTACK_BACK_ANIMATION =  "Attack";
	public string ATTACK_SIDE_ANIMATION =  "Attack";
	public string IDLE_FRONT = "IdleFront";
	public string IDLE_SIDE = "IdleSide";
	public string IDLE_BACK = "IdleBack";

	protected override void AnimationEventDelegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNum)
	{
		base.AnimationEventDelegate (anim, clip, frameNum);
	
		tk2dSpriteAnimationFrame frame = clip.frames[frameNum];
		if (frame.eventInfo != null) {
			if (frame.eventInfo.Equals ("MonsterAttacked") && OnAttacked != null) {
				OnAttacked ();
			}

			if (frame.eventInfo.Equals ("AttackCompleted") && OnAttackAnimationComplete != null) {
				OnAttackAnimationComplete ();
			}
		}
	}
	public void PlayAttackNorth(){
		animator.Play(ATTACK_BACK_ANIMATION);
		AnimationChanged(ATTACK_BACK_ANIMATION);
	}
	
	public void PlayAttackEast(){
		// Flip is set before Play so the first frame of the side clip already faces east.
		FlipX ();
		animator.Play(ATTACK_SIDE_ANIMATION);
		AnimationChanged(ATTACK_SIDE_ANIMATION);
	}
	
	public void PlayAttackWest(){
		UnFlipX();
		animator.Play(ATTACK_SIDE_ANIMATION);
		AnimationChanged(ATTACK_SIDE_ANIMATION);
	}
	
	public void PlayAttackSouth(){
		animator.Play(ATTACK_FRONT_ANIMATION);
		AnimationChanged(ATTACK_FRONT_ANIMATION);
	}

	public void PlayIdleNorth(){
		animator.Play(IDLE_BACK);
		AnimationChanged(IDLE_BACK);
	}
	
	public void PlayIdleEast(){
		FlipX ();
		animator.Play(IDLE_SIDE);
		AnimationChanged(IDLE_SIDE);
	}
	
	public void PlayIdleWest(){
		UnFlipX();
		animator.Play(IDLE_SIDE);
		AnimationChanged(IDLE_SIDE);
	}
	
	public void PlayIdleSouth(){
		animator.Play(IDLE_FRONT);
		AnimationChanged(IDLE_FRONT);
	}

	public ObjectAnimationState GetAnimationState(){
		MonsterMeleeStateController controller = this.gameObject.GetComponent<MonsterMeleeStateController>();
		// Needs a MonsterMeleeStateController on the same object, and its CurrentState is cast
		// directly, so its values must match ObjectAnimationState one for one.
		return (ObjectAnimationState)controller.CurrentState;
	}

	public void StartSkid (){
		this.Pause();
	}

	public void EndSkid(){
		this.Resume();
	}
}
