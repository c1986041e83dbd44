using System.Collections;
using UnityEngine;

public class RockController:MonoBehaviour
{
	public int rockID;
	
	tk2dSprite rockSprite;
	tk2dSprite rockShadowSprite;
	
	// The sprites are found on Awake: the level-1 tutorial hides the map's rocks in its own Start,
	// which comes before the Start of the rocks the map loader makes.
	void Awake() {
		rockSprite = GetComponent<tk2dSprite>();
		
		// The shadow is taken to be the first child. With no child, the shadow stays null and
		// Hide, Show and flashing throw.
		if (transform.childCount > 0) {
			Transform childObject = transform.GetChild(0);
			rockShadowSprite = childObject.gameObject.GetComponent<tk2dSprite>();
		}
	}
	
	public void Hide() {
		rockSprite.enabled = false;
		rockShadowSprite.enabled = false;
		GetComponent<Collider>().enabled = false;
	}
	
	public void Show() {
		rockSprite.enabled = true;
		rockShadowSprite.enabled = true;
		GetComponent<Collider>().enabled = true;
	}

	public void StartFlash() {
		StartCoroutine(coFlashOn());
	}
	
	/// <summary>
	/// Leaves the rock visible whatever point the flash cycle had reached.
	/// </summary>
	public void StopFlash() {
		StopAllCoroutines();
		
		rockSprite.enabled = true;
		rockShadowSprite.enabled = true;
	}
	
	/// <summary>
	/// The two coroutines start each other, switching every 0.5 s until StopFlash stops them all.
	/// </summary>
	IEnumerator coFlashOn() {
		rockSprite.enabled = true;
		rockShadowSprite.enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(coFlashOff());
	}
	
	IEnumerator coFlashOff() {
		rockSprite.enabled = false;
		rockShadowSprite.enabled = false;
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(coFlashOn());
	}
}
