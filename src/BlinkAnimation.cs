/*
 * Makes an object flicker after StartBlink by running a Blink coroutine that alternates FadeOut
 * and FadeIn, dimming a tk2dSprite to alpha 0.2 or hiding the Renderer when no sprite exists.
 */
using UnityEngine;
using System.Collections;

public class BlinkAnimation : MonoBehaviour {
	
	public float blinkTime = 1.0f;
	public float blinkInterval = 0.04f;

	float timer;
	tk2dSprite sprite;
	// Use this for initialization
	void Start () {
		sprite = GetComponent<tk2dSprite> ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	#region API
	public void StartBlink(){
		timer = blinkTime;
		StartCoroutine ("Blink");
	}

	private IEnumerator Blink(){
		while (timer > 0f) {
			// Each pass subtracts one interval but waits two, so blinkTime 1.0 with interval 0.04
			// gives 25 passes, about 2 seconds.
			timer -= blinkInterval;
			yield return new WaitForSeconds(blinkInterval);
			FadeOut ();
			yield return new WaitForSeconds(blinkInterval);
			FadeIn ();
		}
		yield return new WaitForSeconds (blinkInterval);
	}
	#endregion
	void FadeOut(){
		if (sprite != null) {
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 0.2f);
		} else {
			GetComponent<Renderer> ().enabled = false;
		}
	}
	void FadeIn(){
		if (sprite != null) {
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1.0f);
		} else {
			GetComponent<Renderer> ().enabled = true;
		}
	}
}
