/*
 * Sets the sprite alpha, then plays a fade clip through a coroutine that ignores time scale, and
 * passes clip completion on to optional public callbacks.
 */
using UnityEngine;

public class GrayOverlayController : MonoBehaviour {

	public Animation fadeInOutAnimation;
	public tk2dSprite sprite;
	public string fadeInClipName = "GrayoutScreenFadeIn";
	public string fadeOutClipName = "GrayoutScreenFadeOut";
	public System.Action OnFadeInCompleted;
	public System.Action OnFadeOutCompleted;
	
	public void FadeIn()
	{
		Tinted(false);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(fadeInOutAnimation, fadeInClipName, true, onFadeInCompleted, WrapMode.Once));
	}
	
	public void FadeOut()
	{
		Tinted(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(fadeInOutAnimation, fadeOutClipName, true, onFadeOutCompleted, WrapMode.Once));
	}

	/// <summary>
	/// Only alpha changes: true gives 0, false gives 1, and the other color channels are kept.
	/// </summary>
	public void Tinted(bool tinted)
	{
		Color color = sprite.color;
		if (tinted)
			color.a = 0;
		else
			color.a = 1;
		sprite.color = color;
	}
	
	private void onFadeInCompleted()
	{
		// Completion can fire with no subscriber.
		if(OnFadeInCompleted != null)
		{
			OnFadeInCompleted();
		}
	}
	
	private void onFadeOutCompleted()
	{
		if(OnFadeOutCompleted != null)
		{
			OnFadeOutCompleted();
		}
	}
}
