/*
 * Fades a tk2dSprite's alpha in or out over fadeTime, stepping it every fadeRate seconds through
 * InvokeRepeating. StartFade, also run on Start when playAutomatically is set, resets alpha and
 * schedules the step; the step stops on timeout, optionally destroys the object, then fires the
 * completion delegate.
 */
using UnityEngine;

public class FadeAnimation : MonoBehaviour {	

	public delegate void FadeAnimationDelegate();
	
	// Public
	public FadeType fadeType;
	public float fadeTime = 1.0f;
	public float fadeRate = 0.3f;
	public bool playAutomatically = false;
	public bool destroyAutomatically = false;
	public FadeAnimationDelegate OnFadeInCompleted;
	public FadeAnimationDelegate OnFadeOutCompleted;
	
	
	// Custom Types
	public enum FadeType
	{
		FadeIn = 1,
		FadeOut = 2
	}
	
	// Non-public
	tk2dSprite sprite;
	float startTime;
	
	// Use this for initialization
	void Awake () {
		sprite = GetComponent<tk2dSprite> ();
	}
	
	void Start() 
	{
		if (playAutomatically)
			StartFade();
	}
	
	// Update is called once per frame
	void Update () {		
		
	}
	
	public void StartFade() 
	{
		// Cancels all pending invokes on this component so an earlier fade stops stepping.
		CancelInvoke ();
		// Keeps the step interval no longer than the whole fade.
		if (fadeRate > fadeTime)
			fadeRate = fadeTime;
		
		if (fadeType == FadeType.FadeIn) 
		{
			startTime = Time.time;
			fadeType = FadeType.FadeIn;
			ChangeAlpha(sprite, 0.0f);
			InvokeRepeating("FadeIn", 0.0f, fadeRate);
		} 
		else if (fadeType == FadeType.FadeOut) 
		{
			startTime = Time.time;
			fadeType = FadeType.FadeOut;
			ChangeAlpha(sprite, 1.0f);
			InvokeRepeating("FadeOut", 0.0f, fadeRate);
		}
	}
	
	void FadeIn() 
	{
		if (Time.time - startTime >= fadeTime) 
		{
			CancelInvoke("FadeIn");
			if (destroyAutomatically)
				Destroy(gameObject);
			if (OnFadeInCompleted != null)
				OnFadeInCompleted();
		} 
		else 
		{
			// Each step adds fadeRate/fadeTime: with 0.3 and 1.0, ticks at 0, 0.3, 0.6 and 0.9
			// seconds each add 0.3 before the 1.2 second tick ends the fade.
			ChangeAlpha(sprite, sprite.color.a + fadeRate/fadeTime);
		}
	}
	
	void FadeOut() 
	{
		if (Time.time - startTime >= fadeTime) 
		{
			CancelInvoke("FadeOut");
			if (destroyAutomatically)
				Destroy(gameObject);
			if (OnFadeOutCompleted != null)
				OnFadeOutCompleted();
		} 
		else 
		{
			ChangeAlpha(sprite, sprite.color.a - fadeRate/fadeTime);
		}
	}
	
	void ChangeAlpha(tk2dSprite s, float alpha)
	{
		s.color = new Color (s.color.r, s.color.g, s.color.b, alpha);
	}
	
}
