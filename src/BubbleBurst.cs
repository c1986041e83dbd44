/*
 * Grows a bubble sprite from zero to a target scale over half a second, waits, plays the
 * "Bubbling" clip and then reports the bubble through DidBurst. Burst starts the chain: iTween
 * calls UpdateBubbleScale and OnComplete by name, OnComplete starts a coroutine that waits
 * interval seconds, and the animator's completion callback fires DidBurst.
 */
using UnityEngine;
using System.Collections;

public class BubbleBurst : MonoBehaviour {

    public tk2dSprite sprite;
    public tk2dSpriteAnimator spriteAnimator;

    public System.Action<GameObject> DidBurst;
    
    private Transform bubbleTransform;
    private float interval;

    void Awake () {
        bubbleTransform = transform;
    }

    void OnEnable () {
        // The callback is hooked only while enabled, so a deactivated pooled bubble sends no
        // completion callbacks.
        spriteAnimator.AnimationCompleted = OnAnimationCompleted;
    }

    void OnDisable () {
        spriteAnimator.AnimationCompleted = null;
    }

    void Start () {
    }

    void Update () {
    }

    public void Reset() {
        sprite.SetSprite("tar_bubbling_1");
    }
    
    public void Burst(float toScale, float waitTime) {
        // Stopping earlier tweens first keeps a reused bubble from running two scale tweens at
        // once.
        iTween.Stop (gameObject);

        interval = waitTime;

        bubbleTransform.localScale = new Vector3 (0, 0, 1);
        Hashtable hParam = new Hashtable();
        hParam.Add("from", 0);
        hParam.Add("to", toScale);
        hParam.Add("time", 0.5f);
        hParam.Add("onupdate", "UpdateBubbleScale");
        hParam.Add("looptype", iTween.LoopType.none);
        hParam.Add("easetype", iTween.EaseType.linear);
        hParam.Add("oncomplete", "OnComplete");
        iTween.ValueTo (gameObject, hParam);
    }

    private void UpdateBubbleScale(float scale) {
        bubbleTransform.localScale = new Vector3(scale, scale, 1);
    }

    private void OnComplete() {
        StartCoroutine (coPlayAnimation ());
    }

    private IEnumerator coPlayAnimation() {
        yield return new WaitForSeconds (interval);

        spriteAnimator.Play("Bubbling");
    }

    private void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip animationClip) {
        if (animationClip.name.Equals ("Bubbling")) {
            if (DidBurst != null) {
                DidBurst (gameObject);
            }
        }
    }
}
