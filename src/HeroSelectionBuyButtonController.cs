/*
 * Buy button on a hero selection item: it shows a formatted price, hides itself once the hero is
 * unlocked and forwards tk2d clicks to OnBuyButtonClicked.
 */
using UnityEngine;
using System;

public class HeroSelectionBuyButtonController : MonoBehaviour {

	public System.Action OnBuyButtonClicked;

	public tk2dTextMesh textMesh;
	public tk2dUIItem uiItem;
	public bool unlocked;	

	private string defaultText = "buy for ${0}";
	
	/// <summary>
	/// The setter puts the value into the template, so "1.99" shows "buy for $1.99"; the getter
	/// returns that whole text, not the bare price.
	/// </summary>
	public string DisplayPrice {
		get{ return textMesh.text; }
		set{ textMesh.text = string.Format(defaultText, value); }
	}
	
	public void SetUnlocked(bool unlocked) {
		
		this.unlocked = unlocked;
		// Deactivating the object also runs OnDisable, which unhooks the click handler.
		this.gameObject.SetActive(!unlocked);
	}
	
	void OnEnable()
	{
		uiItem.OnClick += HandleOnClick;
	}
	
	void OnDisable()
	{
		uiItem.OnClick -= HandleOnClick;	
	}

	private void HandleOnClick()
	{
		if(OnBuyButtonClicked != null)
			OnBuyButtonClicked();
	}

}
