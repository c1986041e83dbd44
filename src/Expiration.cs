/*
 * Fades a sprite's alpha in proportion to remaining time and fires OnExpired once the countdown
 * reaches zero.
 */
using UnityEngine;
using System;

public class Expiration : MonoBehaviour {
	private float initialExpirationTime;
    private tk2dSprite sprite;

    public float ExpirationTime = 1f;
    public bool WillExpire = true;
    public Action OnExpired;

	// Use this for initialization
	void Start () {
        sprite = gameObject.GetComponent<tk2dSprite>();
		// Captured in Start as the fade baseline; with 2 seconds and 0.5 elapsed, alpha is 1.5 / 2
		// = 0.75.
		initialExpirationTime = ExpirationTime;
	}

    void Update () {
        if (WillExpire == true) {
            ExpirationTime -= Time.deltaTime;
            
            if (ExpirationTime <= 0f) {
                WillExpire = false;
                if (OnExpired != null) {
                    OnExpired();
                }
            }

            AdjustSpriteTransparency();
        }
    }
	
    private void AdjustSpriteTransparency () {
        float newAlpha = 1f * (ExpirationTime / initialExpirationTime);
        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, newAlpha);
    }
}
