/*
 * Adds directional attack clips to the monster animation controller and turns the AttackHit frame
 * event into the OnAttackHit callback.
 */
using UnityEngine;

public class MonsterRangeAnimationController : MonsterAnimationController {

    #region Connectors

    public System.Action OnAttackHit;

    #endregion

    private string AttackFrontClipName= "AttackFront";
	private string AttackBackClipName = "AttackBack";
	private string AttackSideClipName = "AttackSide";

	#region Overrides
	protected override void AnimationEventDelegate ( tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNum ) 
	{
		// Base handling runs first. After it, a frame whose event info is AttackHit raises
		// OnAttackHit, and other frames are ignored here.
		base.AnimationEventDelegate ( anim, clip, frameNum );

		var frame = clip.frames[ frameNum ];

		if( frame.eventInfo != null ) 
		{
			if (frame.eventInfo.Equals( "AttackHit" ) )
			{
                if( OnAttackHit != null )
                {
                    OnAttackHit();
                }
			}
		}
	}
	#endregion

    #region Attack Animation Methods

    public void PlayAttackNorth()
	{
		animator.Play( AttackFrontClipName );
	}
	
	/// <summary>
	/// East and West share the side clip. East flips the sprite on X and West clears the flip, so
	/// each sets the flip before playing.
	/// </summary>
	public void PlayAttackEast()
	{
		FlipX();
		animator.Play( AttackSideClipName );
	}
	
	public void PlayAttackSouth()
	{
		animator.Play( AttackBackClipName );
	}

    public void PlayAttackWest()
    {
        UnFlipX();
        animator.Play( AttackSideClipName );
    }

    #endregion
}
