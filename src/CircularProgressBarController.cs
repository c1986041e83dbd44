/*
 * Drives a hold-to-complete radial animation. A press shows the bar and plays the animator's
 * default clip, and a release stops and hides it. An animation event from the clip named after the
 * chosen enum value sends OnProgressSelectorComplete up the hierarchy with this object's
 * tk2dUIItem.
 */
using UnityEngine;

public class CircularProgressBarController : MonoBehaviour {

    public GameObject circularProgressBar;

    public ProgressAnimation progressAnimation;

    public enum ProgressAnimation {
        BuildProgress, UpgradeProgress, SellProgress
    }

    private string progressAnimationName;

    // Use this for initialization
    void Start() {
        // The enum value's name must equal the clip name; for example, UpgradeProgress matches a
        // clip called "UpgradeProgress".
        progressAnimationName = progressAnimation.ToString();
        
        circularProgressBar.SetActive(false);
        circularProgressBar.GetComponent<tk2dSpriteAnimator>().AnimationEventTriggered += this.AnimationEventDelegate;
    }

    // Update is called once per frame
    void Update() {

    }

    void ProgressButtonDown(tk2dUIItem source) {
        // Play() with no clip name plays the default clip. The IsPlaying check stops a repeated
        // press from restarting it.
        if (!circularProgressBar.GetComponent<tk2dSpriteAnimator>().IsPlaying(progressAnimationName)) {
            circularProgressBar.SetActive(true);
            circularProgressBar.GetComponent<tk2dSpriteAnimator>().Play();
        }
    }

    void ProgressButtonUp(tk2dUIItem source) {
        circularProgressBar.GetComponent<tk2dSpriteAnimator>().Stop();
        circularProgressBar.SetActive(false);
    }

    void AnimationEventDelegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNum) {
        // Events from clips other than the one named by progressAnimationName are ignored.
        if (clip.name == progressAnimationName) {
            FinishedPlayingLoadingAnimation();
        }
    }

    void FinishedPlayingLoadingAnimation() {
        SendMessageUpwards("OnProgressSelectorComplete", this.GetComponent<tk2dUIItem>());
        circularProgressBar.SetActive(false);
    }
}
