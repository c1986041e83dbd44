/*
 * Collects the tk2dSprite on each direct child in Start and sets their alpha together: opaque on
 * enable and on RallyPointChanged, transparent on disable. ExpirationTime counts down every frame,
 * and RallyPointChanged resets it to the value it had at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class RallyPointExpiration : MonoBehaviour {
	
	private List<tk2dSprite> sprites = new List<tk2dSprite>();
	private float initialExpirationTime;
	
	public float ExpirationTime = 3f;

	void Start () {
		foreach(Transform child in transform) {
			sprites.Add(child.gameObject.GetComponent<tk2dSprite>());
		}
		initialExpirationTime = ExpirationTime;
	}
	
	void Update () {
		ExpirationTime -= Time.deltaTime;
	}

	void OnEnable () {
      	if(sprites.Count > 0) {
			AdjustTransparencyOfSprites(1f);
		}
	}
	
	void OnDisable () {
      	if(sprites.Count > 0) {
			AdjustTransparencyOfSprites(0f);
		}
	}

	void RallyPointChanged (GameObject obj) {
		ExpirationTime = initialExpirationTime;
		AdjustTransparencyOfSprites(1f);
	}

	void AdjustTransparencyOfSprites (float alpha) {
		foreach(tk2dSprite sprite in sprites) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}
}
