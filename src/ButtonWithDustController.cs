/*
 * Turns a tk2d UI item into a press-once button. A click with an OnButtonPressed subscriber
 * switches to the pressed look and disables further clicks. It then optionally plays the dust clip
 * ignoring time scale and calls OnButtonPressed. When the clip finishes, OnDustSettled fires, and
 * PushUp restores the idle look and input. Awake must run first, as it caches the text colour
 * PushUp restores and wires both handlers.
 */
using UnityEngine;
using System;

public class ButtonWithDustController : MonoBehaviour {
    private Color titleTextMeshColor;
    private Vector3 originalPosition;
    
    public tk2dSprite backgroundSprite;
    public tk2dSpriteAnimator dustAnimator;
    public tk2dTextMesh titleTextMesh;
    public Action OnButtonPressed;
    public Action OnDustSettled;
    public bool animateWithDust = true;

    void Awake () {
        // Cached so PushUp can restore the text after PushDown greys it.
        titleTextMeshColor = titleTextMesh.color;

        originalPosition = gameObject.transform.position;

        GetComponent<tk2dUIItem>().OnClickUIItem += OnPress;
        dustAnimator.AnimationCompleted += OnAnimationComplete;
        // The dust stays invisible until a press enables its renderer; PushUp hides it by
        // deactivating the object instead.
        dustAnimator.gameObject.GetComponent<Renderer>().enabled = false;
    }

    private void OnAnimationComplete (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        if (OnDustSettled != null) {
            OnDustSettled ();
        }
    }
    
    /// <summary>
    /// Color is a struct, so the parameter is a copy and the caller's colour is unchanged until the
    /// result is assigned back.
    /// </summary>
    private Color ColorWithAlpha (Color color, float value) {
        color.a = value;

        return color;
    }

    public void ChangeAlpha (float alphaValue) {
        backgroundSprite.color = ColorWithAlpha(backgroundSprite.color, alphaValue);
        titleTextMesh.color = ColorWithAlpha(titleTextMesh.color, alphaValue);
    }
    
    public void Disable () {
        GetComponent<tk2dUIItem>().enabled = false;
    }

    public void Enable () {
        GetComponent<tk2dUIItem>().enabled = true;
    }
    
    public void PushUp () {
        Enable();

        backgroundSprite.SetSprite("upgradeButtonBG");
        titleTextMesh.color = titleTextMeshColor;
        titleTextMesh.gameObject.transform.localScale = Vector3.one;
        backgroundSprite.gameObject.transform.localScale = Vector3.one;
        dustAnimator.gameObject.SetActive(false);
    }

    public void PushDown () {
        Disable();

        backgroundSprite.SetSprite("upgradeButtonBG_p");
        titleTextMesh.color = new Color(0.4f, 0.4f, 0.4f, 0.5f);
        titleTextMesh.gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
        backgroundSprite.gameObject.transform.localScale = new Vector3(0.975f, 0.975f, 1f);
        dustAnimator.gameObject.SetActive(true);
    }

    private void OnPress(tk2dUIItem item) {
        // Without a subscriber the click is ignored entirely and the button stays up.
        if (OnButtonPressed != null) {
            PushDown();

            if (animateWithDust == true) {
                dustAnimator.gameObject.GetComponent<Renderer>().enabled = true;
                dustAnimator.IgnoreTimeScalePlay(dustAnimator.DefaultClip);
            }

            OnButtonPressed();
        }
    }
}
