/*
 * Plays or stops the same named clip on every animator in spriteAnimators, so a burning visual
 * made of several parts runs together.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurnAnimationController : MonoBehaviour {
    
    public List<tk2dSpriteAnimator> spriteAnimators;

    public void Play(string burningAnimationClipName) {
        foreach(tk2dSpriteAnimator animator in spriteAnimators) {
            animator.Play(burningAnimationClipName);
        }
    }

    public void Stop() {
        foreach(tk2dSpriteAnimator animator in spriteAnimators) {
            animator.Stop();
        }
    }
}
