/*
 * Loops an iceberg animation as an item preview. Explode is followed by 1.5 s, then recede, then
 * 0.75 s, then disappear, then 2 s, and then explode again. Each finished clip schedules the next
 * one through DelayCall, and Update counts that delay down. Both the clips and the delay use real
 * time, so the loop keeps running while Time.timeScale is 0. OnFinish reports to the callback set
 * by SetOnFinishCallback.
 */
using UnityEngine;

public class NewIceboxEffectPreview : MonoBehaviour, IItemAbilityPreview {

	IItemAbilityPreviewCallback callback;
	
	tk2dSpriteAnimator spriteAnimator;
	
	float lastRealTime;
	float runTime;
	float delay;
	bool shouldCountdown = false;
	/// <summary>
	/// Only one delayed call is held, so a new DelayCall replaces any that is still pending.
	/// </summary>
	System.Action callMethod;
	
	string icebergExplodeAnimationKey = "IcebergExplode";
	string icebergRecedeAnimationKey = "IcebergRecede";
	string icebergDisappearAnimationKey = "IcebergDisappear";
	
	void Awake() {
		spriteAnimator = GetComponent<tk2dSpriteAnimator>();
		spriteAnimator.AnimationCompleted += OnAnimationComplete;
	}
	
	void Start() {
	}

	void Update() {
		if(shouldCountdown) {
			Countdown();
		}
	}
	
	void Countdown() {
		// realtimeSinceStartup is used instead of deltaTime so the delay still passes while the
		// game is paused. For example, with a delay of 1.5 and 0.5 s per frame, the call fires on
		// the third frame.
		runTime += Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		if(runTime >= delay) {
			runTime = 0;
			// The flag is cleared before callMethod runs, so a DelayCall made during that call is
			// not cancelled.
			shouldCountdown = false;
			callMethod();
		}
	}
	
	void DelayCall(System.Action method, float delayTime) {
		callMethod = method;
		delay = delayTime;
		lastRealTime = Time.realtimeSinceStartup;
		shouldCountdown = true;
	}
	
	void ExplodeIceberg() {
		spriteAnimator.IgnoreTimeScalePlay(spriteAnimator.GetClipByName(icebergExplodeAnimationKey));
	}
	
	void RecedeIceberg() {
		spriteAnimator.IgnoreTimeScalePlay(spriteAnimator.GetClipByName(icebergRecedeAnimationKey));
	}
	
	void RemoveIceberg() {
		spriteAnimator.IgnoreTimeScalePlay(spriteAnimator.GetClipByName(icebergDisappearAnimationKey));
	}
	
	void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		if(clip.name.Equals(icebergExplodeAnimationKey)) {
			DelayCall(RecedeIceberg, 1.5f);
		} else if(clip.name.Equals(icebergRecedeAnimationKey)) {
			DelayCall(RemoveIceberg, 0.75f);
		} else if(clip.name.Equals(icebergDisappearAnimationKey)) {
			DelayCall(ExplodeIceberg, 2f);
		}
	}
	
	public void Preview() {
		ExplodeIceberg();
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
