/*
 * A tk2d button that shows one cave option with its price, switches its sprites between the
 * available and not-available keys, and passes clicks on to OnButtonClicked. Setting Available
 * redraws the background, cave icon, price background, price text colour and price icon. Setting
 * CostType redraws only the price icon, so the two can be set in either order. The click item is
 * enabled only when both available and clickEnabled are true.
 */
using UnityEngine;
using System;

public class BuildCaveButtonController : MonoBehaviour {
	private bool available = true;
	/// <summary>
	/// Kept separate from available so that a later Available = true turns clicks back on only if
	/// EnableClick(false) was not called in between.
	/// </summary>
	private bool clickEnabled = true;
	/// <summary>
	/// Setting Available also enables or disables the click item, keeping any EnableClick(false)
	/// made earlier.
	/// </summary>
	public bool Available { get { return available;}
		set {
			available = value;
			UpdateView();
		}
	}

	private int price;
	private CurrencyType costType;

	public CurrencyType CostType { get { return costType; }
		set {
			costType = value;
			UpdatePriceIcon();
		}
	}
	
	public int Price { get { return price; }
		set {
			price = value;
			priceText.text = price.ToString();
			// Commit applies the changed text to the tk2d mesh; without it the old price stays on
			// screen.
			priceText.Commit();
		}
	}

	public Action<BuildCaveButtonController> OnButtonClicked;

	public string caveKey;
	
	public string buttonBackgroundAvailableKey;
	public string buttonBackgroundNotAvailableKey;

	public string caveIconAvailableKey;
	public string caveIconNotAvailableKey;

	public string priceBackgroundAvailableKey;
	public string priceBackgroundNotAvailableKey;

	public string priceIconPebbleAvailableKey;
	public string priceIconPebbleNotAvailableKey;

	public string priceIconFlowerAvailableKey;
	public string priceIconFlowerNotAvailableKey;

	public tk2dSprite buttonBackground;
	public tk2dSprite caveIcon;
	public tk2dSprite priceBackground;
	public tk2dSprite priceIcon;
	public tk2dTextMesh priceText;

	public tk2dUIItem button;

	void Awake () {
		// Subscribed once in Awake and never removed, so every click on the tk2d item reaches
		// OnClick for the life of the object.
		button.OnClick += OnClick;
	}

	private void UpdateView() {
		if (available) {
			buttonBackground.spriteId = buttonBackground.GetSpriteIdByName(buttonBackgroundAvailableKey);
			caveIcon.spriteId = caveIcon.GetSpriteIdByName(caveIconAvailableKey);
			priceBackground.spriteId = priceBackground.GetSpriteIdByName(priceBackgroundAvailableKey);
			// Available price text uses full red and green with 155/255 blue; unavailable text is
			// gray.
			priceText.color = new Color(1f, 1f, 155f/255f, 1f);
		} else {
			buttonBackground.spriteId = buttonBackground.GetSpriteIdByName(buttonBackgroundNotAvailableKey);
			caveIcon.spriteId = caveIcon.GetSpriteIdByName(caveIconNotAvailableKey);
			priceBackground.spriteId = priceBackground.GetSpriteIdByName(priceBackgroundNotAvailableKey);
			priceText.color = Color.gray;
		}
		button.enabled = available && clickEnabled;
		UpdatePriceIcon();
	}

	/// <summary>
	/// Only Flowers and Pebbles have icon keys; any other CurrencyType leaves the previous price
	/// icon sprite in place.
	/// </summary>
	private void UpdatePriceIcon() {
		if (available) {
			switch(costType) {
				case CurrencyType.Flowers:
					priceIcon.spriteId = priceIcon.GetSpriteIdByName(priceIconFlowerAvailableKey);
					break;
				case CurrencyType.Pebbles:
					priceIcon.spriteId = priceIcon.GetSpriteIdByName(priceIconPebbleAvailableKey);
					break;
			}
		} else {
			switch(costType) {
				case CurrencyType.Flowers:
					priceIcon.spriteId = priceIcon.GetSpriteIdByName(priceIconFlowerNotAvailableKey);
					break;
				case CurrencyType.Pebbles:
					priceIcon.spriteId = priceIcon.GetSpriteIdByName(priceIconPebbleNotAvailableKey);
					break;
			}
		}
	}

	/// <summary>
	/// When the button is not available, only the flag is stored and the item stays disabled;
	/// UpdateView applies the stored flag once Available becomes true.
	/// </summary>
	public void EnableClick(bool enable) {
		clickEnabled = enable;
		if (available) {
			button.enabled = enable;
		}
	}

	/// <summary>
	/// Passes itself so that one handler can serve many buttons and read each one's caveKey.
	/// </summary>
	private void OnClick() {
		if (OnButtonClicked != null) {
			OnButtonClicked(this);
		}
	}
}
