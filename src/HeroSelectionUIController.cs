using System;
using UnityEngine;

/// <summary>
/// The hero list opened from the stage map. Choosing an unlocked hero marks it and reports its key
/// through SelectedHeroKey; a locked hero's buy button asks the store for it, and the hero unlocks
/// when the store reports the purchase.
/// </summary>
public class HeroSelectionUIController : StandardPopupController
{
	public HeroSelectionItemController[] Items;
	public tk2dUIItem closeButton;
	public Action<string> SelectedHeroKey;

	protected new void Awake()
	{
		base.Awake();
		disableBGM = false;
		closeButton.OnClick += OnCloseClicked;
		foreach (HeroSelectionItemController item in Items)
		{
			item.OnHeroItemSelected += OnHeroItemSelected;
			item.OnBuyButtonClicked += OnBuyButtonClicked;
		}
	}

	void OnEnable()
	{
		Messenger<string>.AddListener("EventPurchaseSuccessful", OnPurchaseSuccessful);
	}

	void OnDisable()
	{
		Messenger<string>.RemoveListener("EventPurchaseSuccessful", OnPurchaseSuccessful);
	}

	protected new void Start()
	{
		base.Start();
		Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		// The items are filled by the opener right after the list is made, so the current hero is
		// marked here.
		string currentHeroKey = Singleton<GameHandler>.Instance.LevelManager.MainCavemanData.HeroKey;
		foreach (HeroSelectionItemController item in Items)
		{
			item.Selected = item.HeroKey == currentHeroKey;
		}
	}

	private void OnHeroItemSelected(HeroSelectionItemController selected)
	{
		foreach (HeroSelectionItemController item in Items)
		{
			item.Selected = item == selected;
		}
		if (SelectedHeroKey != null)
		{
			SelectedHeroKey(selected.HeroKey);
		}
	}

	private void OnBuyButtonClicked(HeroSelectionItemController item)
	{
		Singleton<GameHandler>.Instance.StoreManager.Purchase(item.HeroKey);
	}

	private void OnPurchaseSuccessful(string itemId)
	{
		foreach (HeroSelectionItemController item in Items)
		{
			if (item.HeroKey == itemId)
			{
				item.SetUnlocked(true);
			}
		}
	}

	private void OnCloseClicked()
	{
		closeButton.enabled = false;
		Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		GetComponent<AnimatePopUp>().ClosePopUp();
	}
}
