/*
 * Loops a pebble preview that ignores time scale. It plays the Ripple clip and counts the label up
 * by one each frame from 999 to 1099. It then waits 0.5 s of real time and starts over through
 * Preview. OnFinish reports to the callback set by SetOnFinishCallback.
 */
using UnityEngine;

public class PebbleEffectPreview : MonoBehaviour, IItemAbilityPreview {

	public float replayDelay;
	public tk2dTextMesh textMesh;
	public tk2dSpriteAnimator animator;
	IItemAbilityPreviewCallback callback;
	
	float lastRealTime;
	float runTime;
	bool animateText;
	bool startCountdown;
	
	float startingValue = 999;
	
	void Start () {
	}
	
	void StartPreview() {
		animator.IgnoreTimeScalePlay(animator.GetClipByName("Ripple"));
		animateText = true;
	}
	
	void Update() {
		if(animateText) {
			AnimateText();
		}
		
		if(startCountdown) {
			CountDelay();
		}
	}
	
	void CountDelay() {
		runTime += Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		if(runTime >= 0.5f) {
			runTime = 0;
			startCountdown = false;
			Preview();
		}
	}
	
	void AnimateText() {
		// The value is parsed from the displayed text, so the label must hold an integer. Preview
		// sets it to 999 first.
		int value = int.Parse(textMesh.text);
		value += 1;
		textMesh.text = value.ToString();
		textMesh.Commit();
		
		// After 100 frames the text reads 1099, which ends counting and starts the 0.5 s pause
		// before Preview runs again.
		if(value == startingValue + 100) {
			animateText = false;
			lastRealTime = Time.realtimeSinceStartup;
			startCountdown = true;
		}
	}
	
	public void Preview() {
		textMesh.text = startingValue.ToString();
		textMesh.Commit();
		StartPreview();
	}
		
	public void SetOnFinishCallback(IItemAbilityPreviewCallback callback) {
		this.callback = callback;
	}
	
	public void OnFinish() {
		if(callback != null) {
			callback.OnItemPreviewFinish(this);
		}
	}
	
	public bool UseCustomMapPreview () {
		return false;
	}
}
