using System;
using System.Collections;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// The item shop popup. Items (built by GetData) fill its list (ItemShopItemsController) and its
/// preview (ItemShopPreviewController) shows the chosen one, the first at first. Buy takes a pack's
/// price from the flowers and adds the pack to the saved items (EventItemBought); with too few
/// flowers it broadcasts EventItemInsufficientFunds and buys nothing. Once open it pauses the game
/// if enablePause and tells ItemShopOpened; Close resumes and tells ItemShopClosed.
/// </summary>
public class ItemShopController : MonoBehaviour
{
	public bool enablePause;
	public StoreManager storeManager;
	public UserSaveData user;

	public Func<ItemShopItemUIModel[]> GetData;
	public Action ItemShopOpened;
	public Action ItemShopClosed;

	private ItemShopItemUIModel[] items;

	public ItemShopItemUIModel[] Items
	{
		get { return items; }
		set
		{
			items = value;
			GetComponentInChildren<ItemShopItemsController>().Show(items);

			ItemShopPreviewController preview = GetComponentInChildren<ItemShopPreviewController>();
			ItemShopItemUIModel shown = preview.Model == null ? null : Array.Find(items, item => item.key == preview.Model.key);
			preview.Show(shown ?? items[0]);
		}
	}

	private void OnEnable()
	{
		StartCoroutine(Open());
	}

	/// <summary>
	/// Waits a frame, so the opener has set the shop up.
	/// </summary>
	private IEnumerator Open()
	{
		yield return null;

		if (enablePause)
		{
			Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, true, false, true);
		}
		if (ItemShopOpened != null)
		{
			ItemShopOpened();
		}
	}

	public void UpdateShop()
	{
		Items = GetData();
	}

	public void Buy(ItemShopItemUIModel item)
	{
		if (StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID) < item.cost)
		{
			Messenger.Broadcast("EventItemInsufficientFunds", MessengerMode.DONT_REQUIRE_LISTENER);
			return;
		}

		StoreInventory.TakeItem(IAPManager.FLOWER_CURRENCY_ID, item.cost);

		ItemAbilityStatus status = user.GetItemAbilityStatus(item.key) ?? new ItemAbilityStatus(item.key, 0, 1);
		status.Count += item.quantity;
		user.UpdateItemAbilityStatus(status);
		user.Save();

		Messenger.Broadcast("EventItemBought", MessengerMode.DONT_REQUIRE_LISTENER);
		UpdateShop();
	}

	public void Close()
	{
		if (enablePause)
		{
			Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
		}
		if (ItemShopClosed != null)
		{
			ItemShopClosed();
		}
	}
}
