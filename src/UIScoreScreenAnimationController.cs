/*
 * Chains score-screen animations. When this object's tk2d sprite animation fires a frame event
 * whose info is "AnimationFinished", every object in nextObjectsToAnimate has its legacy Animation
 * and tk2d animator played by coroutines that advance on real time, not scaled time. When a legacy
 * Animation ends, that object's own controller is told to finish, so the cascade moves one step
 * further.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIScoreScreenAnimationController : MonoBehaviour {

	public GameObject[] nextObjectsToAnimate;
	
	// Use this for initialization
	void Start () {
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		if(animator) {
			animator.AnimationEventTriggered += AnimationEventDelegate;            
		}
	}
	
	private void AnimationEventDelegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNum) {
		// The event's frame number indexes the clip's frames to read that frame's event info.
		tk2dSpriteAnimationFrame frame = clip.frames[frameNum];
		if(frame.eventInfo != null && frame.eventInfo.Equals("AnimationFinished")) {
			AnimationFinished();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void AnimationFinished() {
		if(nextObjectsToAnimate != null) {
			foreach(GameObject go in nextObjectsToAnimate) {
				Animation animation = go.GetComponent<Animation>();
				if(animation != null) {
					// The coroutine is started by name, so the method name must stay in step with
					// this string.
					this.StartCoroutine("PlayAnimation", go);
				}
				
				tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
				if(animator != null) {
					this.StartCoroutine("PlayAnimator", animator);
				}
			}	
		}
	}
	
	private IEnumerator PlayAnimation(GameObject go) {
		Animation animation = go.GetComponent<Animation>();
		animation.Play();
		string clipName = animation.clip.name;
		
		
		bool isPlaying = true;
		float _progressTime = 0f;
        float _timeAtLastFrame = 0f;
		float _timeAtCurrentFrame = 0f;
        float _deltaTime = 0f;
		
		_timeAtLastFrame = Time.realtimeSinceStartup;
		
		while(isPlaying) {
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
            _deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
			_progressTime += _deltaTime;
	        // The clip is sampled by hand at elapsed real time over clip length; 0.5 seconds into
	        // a 2 second clip gives normalizedTime 0.25.
	        animation[clipName].normalizedTime = _progressTime / animation[clipName].length;  	    	
	        animation.Sample();		   
			if(_progressTime>=animation[clipName].length) {
				isPlaying = false;
				// Ending one animation triggers the next object's own chain, so each linked object
				// needs a UIScoreScreenAnimationController.
				go.GetComponent<UIScoreScreenAnimationController>().AnimationFinished();
			}
			yield return null;
		}
				
	}
	
	private IEnumerator PlayAnimator(tk2dSpriteAnimator animator) {
		animator.Play();
		
		bool isPlaying = true;
		float _progressTime = 0f;
        float _timeAtLastFrame = 0f;
		float _timeAtCurrentFrame = 0f;
        float _deltaTime = 0f;
		
		_timeAtLastFrame = Time.realtimeSinceStartup;
		
		while(isPlaying) {
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
            _deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
			_progressTime += _deltaTime;
			// The animator is stepped by hand with the real time delta, so it keeps moving however
			// Time.timeScale is set.
			animator.UpdateAnimation(_deltaTime);
	       	   		   
			// The loop ends once elapsed seconds reach the clip's frame count.
			if(_progressTime >= animator.CurrentClip.frames.Length) {
				isPlaying = false;
			}
			yield return null;
		}
	}
}
