/*
 * Plays directional, color-variant sprite clips for a ranged unit on a tk2dSpriteAnimator and
 * turns clip frame events into C# callbacks. Each Play method picks a base clip name by direction
 * and appends the suffix for the current AnimType. East and west also flip or unflip the sprite.
 * The method then stores the base name and reports a logical animation name through
 * OnAnimationChanged. Idle runs as a loop: a random look-left or look-right clip plays, and when
 * it completes a still clip holds for a random time before Invoke schedules another look. Move,
 * attack and sheath calls and pausing cancel that pending Invoke.
 */
using UnityEngine;

public class UnitRangeAnimationController : MonoBehaviour, IUnitAnimation
{
	/// <summary>
	/// Suffixes appended to base clip names to select a color variant; Red turns "WalkBack" into
	/// "WalkBackRed".
	/// </summary>
	private static string ANIM_TYPE_NORMAL = string.Empty;
	private static string ANIM_TYPE_RED = "Red";
	private static string ANIM_TYPE_GOLD = "Gold";

	/// <summary>
	/// Public choice of color variant; UpdateCurrentClip maps each value to one of the suffixes
	/// above.
	/// </summary>
	public enum AnimationType
	{
		Normal = 1,
		Red,
		Gold
	}

	public delegate void UnitRangeAnimationDelegate();
	/// <summary>
	/// Base clip names as stored in the sprite animation library, before a variant suffix is added;
	/// north uses the Back clips and south the Front clips.
	/// </summary>
	public const string MOVE_FRONT_ANIMATION = "WalkFront";
	public const string MOVE_BACK_ANIMATION = "WalkBack";
	public const string MOVE_SIDE_ANIMATION = "WalkSide";
	public const string ATTACK_FRONT_ANIMATION = "AttackFront";
	public const string ATTACK_BACK_ANIMATION = "AttackBack";
	public const string ATTACK_SIDE_ANIMATION = "AttackSide";
	public const string SHEATH_FRONT_ANIMATION = "ReloadFront";
	public const string SHEATH_SIDE_ANIMATION = "ReloadSide";
	public const string SHEATH_BACK_ANIMATION = "ReloadBack";
	public const string IDLE_LEFT_ANIMATION = "IdleLeft";
	public const string IDLE_RIGHT_ANIMATION = "IdleRight";
	public const string IDLE_STILL_ANIMATION = "Still";

	/// <summary>
	/// Logical animation names, separate from clip names and variants: PlayAnimation dispatches on
	/// them and each Play method reports one through OnAnimationChanged.
	/// </summary>
	public const string MoveNorthAnimation = "MoveNorthAnimation";
	public const string MoveEastAnimation = "MoveEastAnimation";
	public const string MoveWestAnimation = "MoveWestAnimation";
	public const string MoveSouthAnimation = "MoveSouthAnimation";

	public const string AttackNorthAnimation = "AttackNorthAnimation";
	public const string AttackEastAnimation = "AttackEastAnimation";
	public const string AttackWestAnimation = "AttackWestAnimation";
	public const string AttackSouthAnimation = "AttackSouthAnimation";

	public const string SheatNorthAnimation = "SheatNorthAnimation";
	public const string SheathEastAnimation = "SheathEastAnimation";
	public const string SheathWestAnimation = "SheathWestAnimation";
	public const string SheathSouthAnimation = "SheathSouthAnimation";

	public const string IdleLeftAnimation = "IdleLeftAnimation";
	public const string IdleRightAnimation = "IdleRightAnimation";
	public const string IdleStillAnimation = "IdleStillAnimation";

	private tk2dSpriteAnimator animator;

	/// <summary>
	/// Raised with the logical name after a clip starts; PlayIdleStillRandom does not raise it.
	/// </summary>
	public System.Action<string> OnAnimationChanged;
	public System.Action<string> OnAnimationTypeChanged;
	/// <summary>
	/// Invoked when a clip frame carries the matching event string, as mapped in
	/// AnimationEventDelegate.
	/// </summary>
	public UnitRangeAnimationDelegate OnAttackAnimationStarted;
	public UnitRangeAnimationDelegate OnThrowProjectile;
	public UnitRangeAnimationDelegate OnAttackCompleted;
	public UnitRangeAnimationDelegate OnDeathAnimationCompleted;

	/// <summary>
	/// Read by UnitRangedCombat to decide whether a sheath clip follows an attack.
	/// </summary>
	public bool hasSheathAnimation=false;

	private enum IdleAnimationState
	{
		Still=1,
		LookLeft,
		LookRight
	}

	/// <summary>
	/// Bounds in seconds for how long the still clip holds before the next random look;
	/// Random.Range picks a float between them.
	/// </summary>
	private float minimumStillAnimationDuration=3.0f;
	private float maximumStillAnimationDuration=6.0f;

	/// <summary>
	/// currentAnimType is the active suffix and currentAnimClipName the base name of the last clip
	/// played, kept without suffix so UpdateCurrentClip can rebuild the full name for a new
	/// variant.
	/// </summary>
	private string currentAnimType=ANIM_TYPE_NORMAL;
	private string currentAnimClipName=string.Empty;
	private AnimationType animType=AnimationType.Normal;

	/// <summary>
	/// Setting a different value swaps the suffix and replays the current clip in the new variant;
	/// setting the same value does nothing.
	/// </summary>
	public AnimationType AnimType{
		set{
			if(animType!=value){
				animType=value;						
				UpdateCurrentClip();
			}
		}
		get{
			return animType;
		}
	}

	void Awake()
	{
		// Looked up once; every Play method and the event hooks use it.
		animator=GetComponent<tk2dSpriteAnimator>();
	}

	void OnEnable()
	{
		// Subscribed on enable and removed in OnDisable, so a disabled unit gets no frame or
		// completion events and the handlers are not attached twice.
		animator.AnimationEventTriggered+=AnimationEventDelegate;
		animator.AnimationCompleted+=AnimationCompleteDelegate;

	}

	void OnDisable()
	{
		animator.AnimationEventTriggered-=AnimationEventDelegate;
		animator.AnimationCompleted-=AnimationCompleteDelegate;
	}

	// Use this for initialization
	void Start ()
	{
	}

	public void PauseAnimation(bool pause){
		// Pausing drops any scheduled idle look, and resuming does not reschedule it, so the idle
		// loop stays on its current clip until another Play call.
		if(pause){
			CancelInvoke();
			animator.Pause();
		}
		else{
			animator.Resume();
		}
	}

	public void PlayAnimation(string animationName){
		// Names other than the listed constants match no case and play nothing. IdleStillAnimation
		// maps to PlayIdleStill, which does not start the idle loop.
		switch(animationName){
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

		case AttackNorthAnimation:
			PlayAttackNorth();
			break;
		case AttackEastAnimation:
			PlayAttackEast();
			break;
		case AttackWestAnimation:
			PlayAttackWest();
			break;
		case AttackSouthAnimation:
			PlayAttackSouth();
			break;

		case SheatNorthAnimation:
			PlaySheathNorth();
			break;
		case SheathEastAnimation:
			PlaySheathEast();
			break;
		case SheathWestAnimation:
			PlaySheathWest();
			break;
		case SheathSouthAnimation:
			PlaySheathSouth();
			break;

		case IdleLeftAnimation:
			PlayIdleLeft();
			break;

		case IdleRightAnimation:
			PlayIdleRight();
			break;

		case IdleStillAnimation:
			PlayIdleStill();
			break;
		}
	}

	void AnimationEventDelegate(tk2dSpriteAnimator anim,tk2dSpriteAnimationClip clip, int frameNum)
	{
		// Looks up the frame that fired and maps its event string to a callback; frames with other
		// strings are ignored.
		tk2dSpriteAnimationFrame frame=clip.frames[frameNum];
		if(frame.eventInfo!=null)
		{
			if(frame.eventInfo.Equals("UnitStartAttacking"))
			{
				OnAttackAnimationStarted();
			}
			else if(frame.eventInfo.Equals("ThrowProjectile"))
			{
				OnThrowProjectile();
			}
			else if(frame.eventInfo.Equals("AttackCompleted"))
			{
				OnAttackCompleted();
			}
			else if(frame.eventInfo.Equals("OnDead"))
			{
				OnDeathAnimationCompleted();
			}
		}
	}

	void AnimationCompleteDelegate (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		// Only the end of a look-left or look-right clip in the current variant continues the idle
		// loop; attack or sheath clips ending trigger nothing here. A variant change mid-clip
		// still matches, because UpdateCurrentClip restarted the clip under the new suffix.
		if(clip.name.Equals(IDLE_LEFT_ANIMATION+currentAnimType)||clip.name.Equals(IDLE_RIGHT_ANIMATION+currentAnimType)){
			PlayIdleStillRandom();
		} 
	}

	public void FlipX(){
		animator.Sprite.FlipX=true;
	}

	public void UnFlipX(){
		animator.Sprite.FlipX=false;
	}

	public void FlipY(){
		animator.Sprite.FlipY=true;
	}

	public void UnFlipY(){
		animator.Sprite.FlipY=false;
	}

	// Moving animation //
	public void PlayMoveNorth(){
		// Cancels a pending idle look that would otherwise replace this clip a few seconds later.
		CancelInvoke();
		animator.Play(MOVE_BACK_ANIMATION+currentAnimType);
		currentAnimClipName=MOVE_BACK_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(MoveNorthAnimation);
	}
	
	public void PlayMoveEast(){
		CancelInvoke();
		// East is drawn by the side clip with the sprite mirrored; west uses the same clip
		// unmirrored.
		FlipX();
		animator.Play(MOVE_SIDE_ANIMATION+currentAnimType);
		currentAnimClipName=MOVE_SIDE_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(MoveEastAnimation);
	}

	public void PlayMoveWest(){
		CancelInvoke();
		UnFlipX();
		animator.Play(MOVE_SIDE_ANIMATION+currentAnimType);
		currentAnimClipName=MOVE_SIDE_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(MoveWestAnimation);
	}

	public void PlayMoveSouth(){
		CancelInvoke();
		animator.Play(MOVE_FRONT_ANIMATION+currentAnimType);
		currentAnimClipName=MOVE_FRONT_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(MoveSouthAnimation);
	}
	
	// Attacking animation //
	public void PlayAttackNorth(){
		CancelInvoke();
		// Stop before Play so a repeated attack starts its clip again rather than continuing, and
		// its frame events fire again.
		animator.Stop();
		animator.Play(ATTACK_BACK_ANIMATION+currentAnimType);
		currentAnimClipName=ATTACK_BACK_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(AttackNorthAnimation);
	}

	public void PlayAttackEast(){
		CancelInvoke();
		FlipX();
		animator.Stop();
		animator.Play(ATTACK_SIDE_ANIMATION+currentAnimType);
		currentAnimClipName=ATTACK_SIDE_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(AttackEastAnimation);
	}
	
	public void PlayAttackWest(){
		CancelInvoke();
		UnFlipX();
		animator.Stop();
		animator.Play(ATTACK_SIDE_ANIMATION+currentAnimType);
		currentAnimClipName=ATTACK_SIDE_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(AttackWestAnimation);
	}

	public void PlayAttackSouth(){
		CancelInvoke();
		animator.Stop();
		animator.Play(ATTACK_FRONT_ANIMATION+currentAnimType);
		currentAnimClipName=ATTACK_FRONT_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(AttackSouthAnimation);
	}
	// Attack end animation //
	public void PlaySheathNorth(){
		CancelInvoke();
		animator.Stop();
		animator.Play(SHEATH_BACK_ANIMATION+currentAnimType);
		currentAnimClipName=SHEATH_BACK_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(SheatNorthAnimation);
	}

	public void PlaySheathEast(){
		CancelInvoke();
		FlipX();
		animator.Stop();
		animator.Play(SHEATH_SIDE_ANIMATION+currentAnimType);
		currentAnimClipName=SHEATH_SIDE_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(SheathEastAnimation);
	}
	
	public void PlaySheathWest(){
		CancelInvoke();
		UnFlipY();
		animator.Stop();
		animator.Play(SHEATH_SIDE_ANIMATION+currentAnimType);
		currentAnimClipName=SHEATH_SIDE_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(SheathWestAnimation);
	}
	
	public void PlaySheathSouth(){
		CancelInvoke();
		animator.Stop();
		animator.Play(SHEATH_FRONT_ANIMATION+currentAnimType);
		currentAnimClipName=SHEATH_FRONT_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(SheathSouthAnimation);
	}

	// idle animation //

	public void PlayIdle(){
		// Starts the idle loop with a random look; see RandomIdleAnimation.
		RandomIdleAnimation();
	}
	public void PlayIdleLeft(){
		// No CancelInvoke here; this method is itself reached from the scheduled
		// RandomIdleAnimation call.
		animator.Stop();
		animator.Play(IDLE_LEFT_ANIMATION+currentAnimType);
		currentAnimClipName=IDLE_LEFT_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(IdleLeftAnimation);
	}
	
	public void PlayIdleRight(){
		animator.Stop();
		animator.Play(IDLE_RIGHT_ANIMATION+currentAnimType);
		currentAnimClipName=IDLE_RIGHT_ANIMATION;
		if(OnAnimationChanged!=null)
			OnAnimationChanged(IdleRightAnimation);
	}

	/// <summary>
	/// Plays the still clip, then after 3 to 6 seconds calls RandomIdleAnimation by name through
	/// Invoke; the look it plays completes back into this method, closing the loop.
	/// </summary>
	public void PlayIdleStillRandom(){
		animator.Stop();
		animator.Play(IDLE_STILL_ANIMATION+currentAnimType);
		currentAnimClipName=IDLE_STILL_ANIMATION;

		float randomDuration=Random.Range(minimumStillAnimationDuration,maximumStillAnimationDuration);
		Invoke("RandomIdleAnimation",randomDuration);
	}

	/// <summary>
	/// Plays the still clip without scheduling a next look, so the unit stays still until another
	/// Play call.
	/// </summary>
	public void PlayIdleStill(){
		animator.Stop();
		animator.Play(IDLE_STILL_ANIMATION+currentAnimType);
		currentAnimClipName=IDLE_STILL_ANIMATION;

		if(OnAnimationChanged!=null)
			OnAnimationChanged(IdleStillAnimation);
	}

	void RandomIdleAnimation()
	{
		// Only a look clip is ever played here, because RandomIdleState returns just the two look
		// values.
		IdleAnimationState state=RandomIdleState();
		switch(state){
		case IdleAnimationState.LookLeft:
			PlayIdleLeft();
			break;
		case IdleAnimationState.LookRight:
			PlayIdleRight();
			break;
		}
	}

	IdleAnimationState RandomIdleState()
	{
		// Integer Random.Range excludes the upper bound, so this yields 2 or 3, which cast to
		// LookLeft or LookRight; Still (1) is never returned.
		int randomIdleState=Random.Range(2,4);
		return (IdleAnimationState)randomIdleState;
	}

	void UpdateCurrentClip()
	{
		switch(animType){
		case AnimationType.Normal:
			currentAnimType=ANIM_TYPE_NORMAL;
			break;
		case AnimationType.Red:
			currentAnimType=ANIM_TYPE_RED;
			break;
		case AnimationType.Gold:
			currentAnimType=ANIM_TYPE_GOLD;
			break;
		}

		Debug.Log("anim: "+currentAnimType);
		// Before any clip has played there is nothing to re-skin; the null check covers AnimType
		// being set before Awake has run.
		if(currentAnimClipName.Equals(string.Empty)||animator==null)
			return;

		// Continues from the same frame under the new name, so switching from "AttackSide" to
		// "AttackSideGold" keeps the attack's progress.
		animator.PlayFromFrame(currentAnimClipName+currentAnimType,animator.CurrentFrame);
		animator.Sprite.FlipX=animator.Sprite.FlipX;
	}

}
