/*
 * Adds click feedback to a tk2d button. Each click shows and plays the dust animation, which hides
 * itself when done, and with permanentDownAfterClick the button is locked in its pressed state.
 */
using UnityEngine;


public class StoneButtonController : MonoBehaviour {
	
	public tk2dSpriteAnimator dustAnimation;
	public tk2dUIUpDownButton upDownButton;
	public tk2dUIItem button;
	public tk2dUITweenItem tween;

	public bool permanentDownAfterClick = false;
	
	private void OnEnable() {
		if (dustAnimation != null) {
			dustAnimation.AnimationCompleted += onAnimationCompleted;
		}
		
		button.OnClick += onClicked;
	}
	
	private void OnDisable() {
		if (dustAnimation != null) {
			dustAnimation.AnimationCompleted -= onAnimationCompleted;
		}
		
		button.OnClick -= onClicked;
	}
	
	private void onClicked () {
		if (dustAnimation != null) {
			dustAnimation.gameObject.SetActive(true);
			// Playing this way lets the dust animate even while Time.timeScale is zero.
			dustAnimation.IgnoreTimeScalePlay(dustAnimation.DefaultClip);
		}

		if (permanentDownAfterClick) {
			button.enabled = false;
			upDownButton.ForceStateDown ();
			tween.ForceDown ();
		}
	}
	
	private void onAnimationCompleted (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		dustAnimation.gameObject.SetActive(false);
	}
}
