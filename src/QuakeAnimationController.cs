/*
 * Plays the quake sprite clip that matches the map type. It forwards the animator's frame events
 * and its completion to a single listener as plain strings.
 */
using UnityEngine;

public class QuakeAnimationController : MonoBehaviour {
	private tk2dSpriteAnimator quakeAnimator;
	private static string quakeClip = "Quake";
	private static string quakeSnowClip = "QuakeWinter";
	private static string quakeVolcanoClip = "QuakeVolcano";
	
	public QuakeEventDelegate EventDelegate;
	public delegate void QuakeEventDelegate(string eventName);

	void Awake() {
		quakeAnimator = GetComponent<tk2dSpriteAnimator>();
		quakeAnimator.AnimationEventTriggered += QuakeAnimationEventDelegate;
		quakeAnimator.AnimationCompleted += OnAnimationCompleted;
	}
	
	void Start() {}
	
	void QuakeAnimationEventDelegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNum) {
		// Only frames that carry event info are forwarded, and that info string is passed on
		// unchanged.
		tk2dSpriteAnimationFrame frame = clip.frames[frameNum];
		if (frame.eventInfo != null) {
		 
			 if (EventDelegate != null) {
				EventDelegate(frame.eventInfo);
			 }
		}
	}

	void OnAnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		if (EventDelegate != null) {
			// Completion is reported under the fixed name AnimationCompleted, so listeners tell it
			// apart from frame events by name.
			EventDelegate("AnimationCompleted");
		}
	}
	
	public void PlayAnimation(MapType mapType) {
		// Grass, Desert and any unlisted map use the default clip; Snow and Volcano each have
		// their own.
		switch (mapType) {
		case MapType.Grass:
			quakeAnimator.Play(quakeClip);
			break;
		case MapType.Desert:
			quakeAnimator.Play(quakeClip);
			break;
		case MapType.Snow:
			quakeAnimator.Play(quakeSnowClip);
			break;
		case MapType.Volcano:
			quakeAnimator.Play(quakeVolcanoClip);
			break;
		default:
			quakeAnimator.Play(quakeClip);
			break;
		}
	}
}
