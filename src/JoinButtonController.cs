/*
 * Join button that starts pushed down and inactive, and is only usable after PushedUp is called. A
 * click, accepted only while a cell is selected and a listener is set, plays a dust animation,
 * pushes the button down again and calls OnJoinClicked 0.3 seconds later.
 */
using UnityEngine;
using System;

public class JoinButtonController : MonoBehaviour {
	public tk2dUIItem button;
	public tk2dSprite background;
	public tk2dTextMesh text;
	public tk2dSprite effect;
	public tk2dSpriteAnimator dustAnimator;
	public bool IsCellSelected;
	
	private Color textOriginalColor;
	
	public System.Action OnJoinClicked;

	// Use this for initialization
	void Awake () {
		// The dust effect stays hidden until a click plays it; the text colour is saved so
		// PushedUp can restore it after GrayOut.
		dustAnimator.GetComponent<Renderer>().enabled = false;
		textOriginalColor = text.color;
	}
	
	// Use this for initialization
	void Start () {
		button.OnClick += OnClick;
		// The button starts disabled, so clicks are ignored until something calls PushedUp.
		PushedDown();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void PushedUp() {
		button.enabled = true;
		background.SetSprite("joinButton");
		background.gameObject.transform.localScale = Vector3.one;
		dustAnimator.GetComponent<Renderer>().enabled = false;
		text.color = textOriginalColor;
		text.gameObject.transform.localScale = Vector3.one;			
	}
	
	public void PushedDown() {
		button.enabled = false;
		background.SetSprite("joinButton_p");		
		background.gameObject.transform.localScale = new Vector3(0.975f, 0.975f, 1.0f);
		// Grey at half alpha marks the text as inactive while pushed down.
		text.color = GrayOut();
		text.gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
	}
	
	private Color GrayOut() {
		return new Color(0.4f, 0.4f, 0.4f, 0.5f);
	}
	
	private void PlayDustEffect() {
		dustAnimator.GetComponent<Renderer>().enabled = true;
		dustAnimator.IgnoreTimeScalePlay(dustAnimator.DefaultClip);		
	}
	
	private void OnClick() {
		if(OnJoinClicked != null && IsCellSelected) {		
			PlayDustEffect();
			// Pushing down disables the button, so repeated clicks cannot queue more callbacks
			// during the delay.
			PushedDown();
			Invoke("DelayedClickCallback", 0.3f);
		}
	}
	
	private void DelayedClickCallback() {
		OnJoinClicked();
	}
}
