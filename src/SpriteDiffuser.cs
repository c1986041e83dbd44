/*
 * Swaps a tk2d sprite between a normal material and a dimmed copy when Messenger events arrive.
 * The collection's materials are treated as two halves, with the copy at the same index plus half
 * the count. Only sprites with diffuse set at enable time listen for EVENT_DIFFUSE, while every
 * instance listens for EVENT_CONCISE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteDiffuser:MonoBehaviour
{
	public const string EVENT_DIFFUSE = "savethecave.event.spritediffuser.diffuse";
	public const string EVENT_CONCISE = "savethecave.event.spritediffuser.concise";
	public bool diffuse;
	
	private tk2dSprite sprite;
	private Shader mat1Shader;
	private Shader mat0Shader;
	private bool isDiffused = false;
	
	public bool IsDiffused {
		get { return isDiffused; }
	}
	
	void Awake() {
		
	}
	
	void Start () {
		// The sprite is found in Start, which runs after OnEnable, so an event that arrives before
		// Start does nothing because sprite is still null.
		sprite = GetComponent<tk2dSprite>();
		if (sprite == null) {
			DLogger.Log(string.Format("[{0}] Cannot find sprite component in {1}.", typeof(SpriteDiffuser).ToString(), gameObject.name));
			return;
		}
		
		if (sprite.Collection.materials.Length >= 2 ) {
			mat1Shader = sprite.Collection.materials[1].shader;
			mat0Shader = sprite.Collection.materials[0].shader;
		}
	}
	
	void OnEnable() {
		if (diffuse) {
			Messenger.AddListener(EVENT_DIFFUSE, OnDiffuse);
		}
		Messenger.AddListener(EVENT_CONCISE, OnConcise);
	}
	
	void OnDisable() {
		if (diffuse) {
			Messenger.RemoveListener(EVENT_DIFFUSE, OnDiffuse);
		}
		Messenger.RemoveListener(EVENT_CONCISE, OnConcise);
	}
	
	public void OnDiffuse() {
		if (sprite==null) { return; }
		
		isDiffused = true;
		if (sprite.Collection.materials.Length >= 2 ) {
			List<Material> materialsList = new List<Material>();
			for (int i = 0; i<sprite.Collection.materials.Length;i++) {
				Material material = sprite.Collection.materials[i];
				materialsList.Add(material);
			}
			// With 4 materials and the current material at index 1, the diffused index is 1 + 4/2
			// = 3. An index past the end is logged rather than applied.
			int diffusedMaterialIndex = materialsList.IndexOf(sprite.GetComponent<Renderer>().sharedMaterial) + materialsList.Count / 2;
			if (diffusedMaterialIndex < materialsList.Count) {
				sprite.GetComponent<Renderer>().sharedMaterial = sprite.Collection.materials[diffusedMaterialIndex];
			}else {
				DLogger.Log(string.Format("[{0}] Failed to change material. The sprite collection only has {1} material.", typeof(SpriteDiffuser).ToString(), sprite.Collection.materials.Length));
			}
		}else {
			DLogger.Log(string.Format("[{0}] Failed to change material. The sprite collection only has {1} material.", typeof(SpriteDiffuser).ToString(), sprite.Collection.materials.Length));
		}
	}
	
	public void OnConcise() {
		// Does nothing unless OnDiffuse has run, so a repeated concise event cannot shift the
		// material twice.
		if (sprite==null || !isDiffused) { return; }
		
		isDiffused = false;
		// Restores the normal material from the first half that matches the current dimmed copy.
		int half = sprite.Collection.materials.Length / 2;
		int current = Array.IndexOf(sprite.Collection.materials, sprite.GetComponent<Renderer>().sharedMaterial);
		// With 4 materials and the current material at index 3, half is 2 and index 1 is restored.
		// A material already in the first half is left unchanged.
		if (half > 0 && current >= half) {
			sprite.GetComponent<Renderer>().sharedMaterial = sprite.Collection.materials[current - half];
		}
	}
}
