/*
 * Uses the Progress sprite clip as a timer for a given duration; StartTimer is ignored while a run
 * is active, and completion hides the animator's object and allows a new start.
 */
using UnityEngine;

public class SpawnWaveProgressController : MonoBehaviour {
	
	public tk2dSpriteAnimator progressAnimator;

	public bool started = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	public void StartTimer (float duration) {
		if(!started) {
			started = true;
			progressAnimator.gameObject.SetActive(true);

			progressAnimator.AnimationCompleted += ProgressAnimationCompleted;
			tk2dSpriteAnimationClip clip = progressAnimator.GetClipByName("Progress");
			int totalFrameCount = (int) clip.frames.LongLength;
			// Sets fps so the clip's frames span the duration, e.g. 30 frames over 6 seconds gives
			// 5 fps.
			float framesPerSec = totalFrameCount / duration;
			clip.fps = framesPerSec;
			progressAnimator.Play();
		}
	}
	
	private void ProgressAnimationCompleted (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		progressAnimator.gameObject.SetActive(false);
		started = false;
	}
}
