/*
 * Animates one victory star: Fill and Unfill grow or shrink the clipped star sprite over real time
 * and then raise OnFillCompleted or OnUnfillCompleted, while PlayGlow and PlayMove play legacy
 * animation clips without time scale. Only the move clip has a completion callback, which raises
 * OnMoveCompleted with this star so a shared handler can tell the stars apart.
 */
using UnityEngine;
using System;
using System.Collections;

public class VictoryStarController : MonoBehaviour {
	
	public tk2dClippedSprite starFill;	
	
	public System.Action<VictoryStarController> OnFillCompleted;
	public System.Action<VictoryStarController> OnUnfillCompleted;
	public System.Action<VictoryStarController> OnMoveCompleted;
	
	public Animation glowAnimation;
	public Animation moveAnimation;
	
	public string glowClipName;
	public string moveClipName;

	/// <summary>
	/// percentage is the amount to add to the current fill, and speed is fill units per second of
	/// real time.
	/// </summary>
	public void Fill(float percentage, float speed) {
		StartCoroutine(AnimateFill(percentage, speed));
	}
	
	public void Unfill(float percentage, float speed) {
		StartCoroutine(AnimateUnfill(percentage, speed));	
	}

	public void PlayGlow() {
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(glowAnimation, glowClipName, true, null, WrapMode.Once));
	}
	
	public void PlayMove() {
		// onMoveCompleted is handed to the player as its callback; the glow above passes null and
		// raises no event.
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(moveAnimation, moveClipName, true, onMoveCompleted, WrapMode.Once));	
	}

	private IEnumerator AnimateFill(float percentage, float speed) {
		// The clip rectangle's top-right y is the fill level, from 0 empty to 1 full.
		Vector2 rect = starFill.clipTopRight;		
		float startingFill = starFill.clipTopRight.y;
		
		// The target is capped at full, so from 0.4 a request of 1.0 becomes 0.6.
		if(startingFill + percentage > 1.0f) {
            percentage = 1.0f - startingFill;	
		}
		
		float timeAtLastFrame = 0.0f;
		float timeAtCurrentFrame = 0.0f;
        float deltaTime = 0.0f;
		
		timeAtLastFrame = Time.realtimeSinceStartup;
		// Advancing by real time keeps the fill going while the game is paused; from 0 to 1 at
		// speed 1 it takes about one second.
		while(rect.y < startingFill + percentage) {			
			timeAtCurrentFrame = Time.realtimeSinceStartup;
        	deltaTime = timeAtCurrentFrame - timeAtLastFrame;
		    timeAtLastFrame = timeAtCurrentFrame;
			rect.y += speed * deltaTime;
			starFill.clipTopRight = rect;
			yield return null;
		}
		
		
		 // signal fill is complete
        if(OnFillCompleted != null)
            OnFillCompleted(this);
	}
	
	private IEnumerator AnimateUnfill(float percentage, float speed) {
		Vector2 rect = starFill.clipTopRight;		
		float startingFill = starFill.clipTopRight.y;
		
		// The target is capped at empty, so from 0.3 a request of 0.5 becomes 0.3.
		if(startingFill - percentage < 0.0f) {
			percentage = startingFill;
		}
		
		float timeAtLastFrame = 0.0f;
		float timeAtCurrentFrame = 0.0f;
        float deltaTime = 0.0f;
		
		timeAtLastFrame = Time.realtimeSinceStartup;
		while(rect.y > startingFill - percentage) {
			timeAtCurrentFrame = Time.realtimeSinceStartup;
        	deltaTime = timeAtCurrentFrame - timeAtLastFrame;
		    timeAtLastFrame = timeAtCurrentFrame;
            // Shrinks at speed units per real second until y is at or below the target.
            rect.y -= speed * deltaTime;
			starFill.clipTopRight = rect;
			yield return null;
		}
		 // signal unfill is complete
        if(OnUnfillCompleted != null)
            OnUnfillCompleted(this);	
	}
	
	private void onMoveCompleted() {
		if(OnMoveCompleted != null)
			OnMoveCompleted(this);	
	}
}
