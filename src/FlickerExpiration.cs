/*
 * Makes a sprite blink between full and 0.3 alpha for duration seconds, toggling about every
 * flickerRate seconds, then fires OnObjectExpired once. StartExpiration starts the per-frame
 * coroutine, and pause freezes both timers without ending it.
 */
using UnityEngine;
using System.Collections;
using System;

public class FlickerExpiration : MonoBehaviour {
	

    public tk2dSprite sprite;
    public float duration = 1f;
    public float flickerRate = 0.2f;
    public bool pause;
    public Action OnObjectExpired;

    private bool flickerSwitcher = true;

	void Start () {
        // Replaces any sprite assigned in the inspector with this object's own tk2dSprite.
        sprite = gameObject.GetComponent<tk2dSprite>();
	}

    void OnDisable () {
        StopCoroutine(ScheduleFlicker());
    }
    
    public void StartExpiration () {
        // Unity cannot start a coroutine on an inactive object, so the call is skipped then.
        if (this.gameObject.activeSelf == false) { return; }
		
        StartCoroutine(ScheduleFlicker());
    }

    public float GetSpriteAlpha () {
        float alpha = 0f;

        if (sprite != null) {
            alpha = sprite.color.a;
        }

        return alpha;
    }
	
	public void SetSpriteAlpha (float alpha) {
	    if (sprite != null) {
	        Color color = sprite.color;
	        color.a = alpha;
	        sprite.color = color;
	    }
	}

    private void Flicker () {
        // flickerSwitcher starts true, so the first toggle sets full alpha and the second 0.3.
        if (flickerSwitcher) {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
        } else {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.3f);
        }

        flickerSwitcher = !flickerSwitcher;
    }

    private IEnumerator ScheduleFlicker () {
        float delay = duration;
        float rate = flickerRate;
        while (true) {
            if (delay > 0f) {
                if (pause == false) {
                    delay -= Time.deltaTime;
		
                    // The frame that toggles resets the counter without counting down, so each
                    // toggle comes a little more than flickerRate seconds after the last.
                    if (rate <= 0f) {
                        Flicker();
                        rate = flickerRate;
                    } else {
                        rate -= Time.deltaTime;
                    }
                }
            } else {
                if (OnObjectExpired != null) {
                    OnObjectExpired(); 
                }
                break;
            }

            yield return 0;
        }
    }
}
