/*
 * Drives a popup with upgrade, sell and an optional rally button. Assigning Prices fills in the
 * labels and currency icon, and hides any button whose price key is missing. Start wires up the
 * button events and enables or grays out the upgrade button depending on whether the player's
 * currency covers the price. It then plays a popup sound and broadcasts EVENT_SPAWNED. Presses are
 * forwarded to the button objects as ProgressButtonDown/Up and to parents via SendMessageUpwards,
 * and a completed progress selector sends the chosen action upward. Prices must be assigned before
 * Start, because the affordability check reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeHutUIController : MonoBehaviour
{
	/// <summary>
	/// Broadcast at the end of Start, carrying this controller.
	/// </summary>
	public const string EVENT_SPAWNED = "savethecave.event.upgradehutuicontroller.spawn";
	#region Public Properties

	public GameObject UpgradeLabel;
	public GameObject SellLabel;
	public GameObject UpgradeCurrencyIcon;
	public GameObject SellCurrencyIcon;
	public GameObject UpgradeButtonObject;
	public GameObject SellButtonObject;
	public GameObject UpgradeButtonHandler;
	public GameObject UpgradeCurrencyIconBG;
	public GameObject UpgradeIcon;
	public GameObject UpgradeUIObjects;
	
	public tk2dUIItem upgradeButton;
	public tk2dUIItem sellButton;
	public tk2dUIItem rallyButton;
	[HideInInspector]
	private Dictionary<string, int> prices;
	/// <summary>
	/// The setter applies the labels immediately; changing the dictionary's contents afterwards
	/// does not refresh them.
	/// </summary>
	public Dictionary<string, int> Prices
	{
		get
		{
			return prices;
		}
		set
		{
			prices = value;
			setPriceLabels(prices);
		}
	}
	
	#endregion
	
	#region Private Properties
	
	/// <summary>
	/// Mirrors DisableButtons and EnableButtons, so a status refresh cannot re-enable the upgrade
	/// button while buttons are disabled.
	/// </summary>
	bool buttonsEnabled = true;
	
	#endregion
	
	#region Unity Messages
	
	void Awake()
	{
	}
	
	void OnDestroy()
	{
		// These events are still sent when the popup is destroyed during a press, so listeners
		// receive a release and a completion.
		Messenger.Broadcast("EventUiButtonTappedUp", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("EventCaveButtonProgressSelectorComplete", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	void Start()
	{
		this.upgradeButton.OnDownUIItem += this.OnUpgradeButtonDown;
		this.upgradeButton.OnUpUIItem += this.OnUpgradeButtonUp;
		this.sellButton.OnDownUIItem += this.OnSellButtonDown;
		this.sellButton.OnUpUIItem += this.OnSellButtonUp;
		if( this.rallyButton != null)
		{
			this.rallyButton.OnClickUIItem += this.OnRallyButtonClicked;
		}
		// Reads prices, so Prices must already be assigned at this point.
		UpdateUpgradeCaveButtonStatus();
		PlaySound();
		Messenger<UpgradeHutUIController>.Broadcast(EVENT_SPAWNED, this, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	void Update()
	{
	}

	#endregion

	#region Public Methods

	public void CloseUpgradeHutUI()
	{
		PlaySound();
		UpgradeUIObjects.GetComponent<Animation>().Play("UpgradeUiClose");
	}

	public void DisableButtons()
	{
		buttonsEnabled = false;
		upgradeButton.enabled = false;
		if( rallyButton != null)
		{
			rallyButton.enabled = false;
		}
		sellButton.enabled = false;
	}

	public void EnableButtons()
	{
		buttonsEnabled = true;
		// Upgrade comes back only if affordable; rally and sell are re-enabled unconditionally.
		upgradeButton.enabled = ShouldUpgradeCaveButtonBeActive();
		if( rallyButton != null)
		{
			rallyButton.enabled = true;
		}
		sellButton.enabled = true;
	}

	#endregion

	#region Private Methods

	private void OnUpgradeButtonDown(tk2dUIItem button)
	{
		Messenger.Broadcast("EventUiButtonTapped", MessengerMode.DONT_REQUIRE_LISTENER);
		// The order is Messenger event, then parents, then the button's own progress receiver; on
		// release the button is notified before the parents.
		SendMessageUpwards("OnButtonDownUpgrade");
		button.gameObject.SendMessage("ProgressButtonDown", button, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnUpgradeButtonUp(tk2dUIItem button)
	{
		Messenger.Broadcast("EventUiButtonTappedUp", MessengerMode.DONT_REQUIRE_LISTENER);
		button.gameObject.SendMessage("ProgressButtonUp", button, SendMessageOptions.DontRequireReceiver);
		SendMessageUpwards("OnButtonUpUpgrade");
	}
	
	private void OnSellButtonDown(tk2dUIItem button)
	{
		button.gameObject.SendMessage("ProgressButtonDown", button, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnSellButtonUp(tk2dUIItem button)
	{
		Messenger.Broadcast("EventUiButtonTappedUp", MessengerMode.DONT_REQUIRE_LISTENER);
		button.gameObject.SendMessage("ProgressButtonUp", button, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnRallyButtonClicked(tk2dUIItem button)
	{
		SendMessageUpwards("OnButtonSelectedRallyPoint");
	}
	
	private void ButtonSelectedRallyPoint()
	{
		SendMessageUpwards("OnButtonSelectedRallyPoint");
	}

	private void OnProgressSelectorComplete(tk2dUIItem source)
	{
		Messenger.Broadcast("EventCaveButtonProgressSelectorComplete",
		                    MessengerMode.DONT_REQUIRE_LISTENER);

		if (source == sellButton)
		{
			// Unity defers Destroy to the end of the frame, so the SendMessageUpwards that follows
			// still reaches the parents.
			Destroy(gameObject);
			SendMessageUpwards("OnButtonSelectedSell");
		}
		else if (source == upgradeButton)
		{
			SendMessageUpwards("OnButtonSelectedUpgrade");
		}
	}

	void FinishedPlayingUpgradeHutUICloseAnimation()
	{
		SendMessageUpwards("UpgradeHutUIClosed");
	}
	
	void UpdateUpgradeCaveButtonStatus()
	{
		tk2dUIItem upgradeCaveButton =  UpgradeButtonHandler.GetComponent<tk2dUIItem>();
		if(!ShouldUpgradeCaveButtonBeActive())
		{
			upgradeCaveButton.enabled = false;
			GrayOutUpgradeSprites();
		}
		else if (ShouldUpgradeCaveButtonBeActive()) {
			// An affordable upgrade button is still enabled only when buttons have not been
			// disabled.
			upgradeCaveButton.enabled = buttonsEnabled;
			RestoreUpgradeSpritesDefaultColor();
		}
	}
	
	void GrayOutUpgradeSprites()
	{
		UpgradeIcon.GetComponent<tk2dSprite>().color = new Color(0.6F, 0.6F, 0.6F, 1.0F);
		UpgradeButtonHandler.GetComponent<tk2dSprite>().color = new Color(0.6F, 0.6F, 0.6F, 1.0F);
		UpgradeCurrencyIcon.GetComponent<tk2dSprite>().color = new Color(0.6F, 0.6F, 0.6F, 1.0F);
		UpgradeCurrencyIconBG.GetComponent<tk2dSprite>().color = new Color(0.6F, 0.6F, 0.6F, 1.0F);
	}
	
	void RestoreUpgradeSpritesDefaultColor()
	{
		UpgradeIcon.GetComponent<tk2dSprite>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
		UpgradeButtonHandler.GetComponent<tk2dSprite>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
		UpgradeCurrencyIcon.GetComponent<tk2dSprite>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
		UpgradeCurrencyIconBG.GetComponent<tk2dSprite>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
	}
	
	bool ShouldUpgradeCaveButtonBeActive()
	{
		// Looks up the Player-tagged object on every call.
		PlayerCurrency playerCurrency = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCurrency>();
		
		if(prices.ContainsKey("UpgradePrice"))
		{
			// The int cost type is converted to a string for the config lookup. Any currency other
			// than Flowers or Pebbles leads to false.
			CurrencyType type = CavemanConfig.GetCurrencyType(prices["UpgradeCostType"].ToString());
			if(type == CurrencyType.Flowers)
			{
				// The comparison is inclusive, so holding 50 against a price of 50 counts as
				// affordable.
				if(playerCurrency.GetCurrencyAmountForType(CurrencyType.Flowers) >= prices["UpgradePrice"])
				{
					return true;
				}
			}
			else if (type == CurrencyType.Pebbles)
			{
				if(playerCurrency.GetCurrencyAmountForType(CurrencyType.Pebbles) >= prices["UpgradePrice"])
				{
					return true;
				}
			}
		}
		return false;
	}
	
	void PlaySound()
	{
		gameObject.GetComponent<CaveUISoundController>().PlayPopupSound();
	}
	
	void setPriceLabels(Dictionary<string, int> pricesValue)
	{
	
		if(pricesValue.ContainsKey("UpgradePrice"))
		{
			UpgradeLabel.GetComponent<tk2dTextMesh>().text = pricesValue["UpgradePrice"].ToString();
			// Commit makes the tk2dTextMesh rebuild with the new text.
			UpgradeLabel.GetComponent<tk2dTextMesh>().Commit();
			CurrencyType type = CavemanConfig.GetCurrencyType(pricesValue["UpgradeCostType"].ToString());
			if(type == CurrencyType.Flowers)
			{
				UpgradeCurrencyIcon.GetComponent<tk2dSprite>().spriteId = UpgradeCurrencyIcon.GetComponent<tk2dSprite>().GetSpriteIdByName("upgradeFlower");
			}
			else if (type == CurrencyType.Pebbles)
			{
				UpgradeCurrencyIcon.GetComponent<tk2dSprite>().spriteId = UpgradeCurrencyIcon.GetComponent<tk2dSprite>().GetSpriteIdByName("currencyIconStoneSmall");
			}
		}
		else
		{
			// A missing UpgradePrice hides the whole upgrade button object.
			UpgradeButtonObject.SetActive(false);
		}
		
		if(pricesValue.ContainsKey("SellPrice"))
		{
			SellLabel.GetComponent<tk2dTextMesh>().text = pricesValue["SellPrice"].ToString();
			SellLabel.GetComponent<tk2dTextMesh>().Commit();
		}
		else
		{
			SellButtonObject.SetActive(false);
		}
	}
	
	#endregion
}
