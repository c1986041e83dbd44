/*
 * Bridges the game to the Soomla store. Start hands the current products to an IAPManager,
 * subscribes to StoreEvents, initializes SoomlaStore with it, then copies the saved flower count
 * into the store once. Purchase remembers the chosen item and starts a buy. The store callbacks
 * report the attempt, success or an error through OnAttemptIAP, OnIAPSucceeded and OnIAPFailed,
 * and hero purchases are also unlocked and saved.
 */
using UnityEngine;

using System.Collections.Generic;

using Soomla.Store;

public class StoreManager : MonoBehaviour {

	private const string SoomlaStoreSyncedKey = "SoomlaStoreSyncedKey";

	private IAPManager iapManager;

	public UserSaveData saveData;

	public System.Action<IAP> OnAttemptIAP;
	public System.Action<IAP, string> OnIAPSucceeded;
	public System.Action<IAP, string> OnIAPFailed;

	/// <summary>
	/// Keyed by each IAP's ItemId; the Products setter rebuilds it, and the callbacks look
	/// purchased items up here.
	/// </summary>
	private Dictionary<string, IAP> products = new Dictionary<string, IAP>();
	private string currentlySelectedItemId;

	void Start () {
		iapManager = new IAPManager (); 
		// The list is copied at Start, so Products has to be assigned before Start for these items
		// to reach the store.
		iapManager.IAPS = new List<IAP>(products.Values);

		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnMarketRefund += OnMarketRefund;
		StoreEvents.OnMarketItemsRefreshStarted += OnMarketItemsRefreshStarted;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnBillingSupported += OnBillingSupported;
		StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;

		SoomlaStore.Initialize(iapManager);

		SyncFlower();
	}

	public void SyncFlower () {
		// The key's presence marks that the sync has run, so saveData.Flowers is given only while
		// the key is absent; the stored int is never read back.
		if (!PlayerPrefs.HasKey(SoomlaStoreSyncedKey)) {
			StoreInventory.GiveItem(IAPManager.FLOWER_CURRENCY_ID, saveData.Flowers);
			PlayerPrefs.SetInt(SoomlaStoreSyncedKey, saveData.Flowers);
		}
	}

	public List<IAP> Products {
		get { return new List<IAP>(products.Values); }
		set {
			products.Clear ();

			foreach (IAP product in value) {
				products.Add(product.ItemId, product);
			}
		}
	}

	/// <summary>
	/// Attempts to do an IAP with this specific item id.
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	public void Purchase (string itemId) {
		IAP product = GetProduct(itemId);
		if (product == null) return;
		
		// Kept so OnUnexpectedErrorInStore can name a product for the failure.
		currentlySelectedItemId = itemId;
		StoreInventory.BuyItem(itemId);
	}

	public IAP GetProduct (string itemId) {
		if (products.ContainsKey(itemId)) {
			return products [itemId];
		}
		return null;
	}

	/// <summary>
	/// Suggest the minimum IAP product, that will fulfill the needed currency amount.
	/// </summary>
	/// <returns>Minimum IAP package that will fulfill the currency amount </returns>
	/// <param name="neededCurrency">Needed currency.</param>
	public IAP SuggestPackage (int neededCurrency) {
		
		int currancyBalance = StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);
		// criterias: the difference between its reward and needed currency must be the least

		List<IAP> sortedProducts = new List<IAP>(products.Values);
		// Sorting ascending makes the first fit the smallest. Example: with a balance of 20, a
		// need of 100 and rewards 0, 50, 100 and 200, the 0 is skipped, 50 + 20 = 70 falls short,
		// and 100 + 20 = 120 suffices, so the 100 pack is returned.
		sortedProducts.Sort((x, y) => x.Reward.CompareTo(y.Reward));

		foreach (IAP product in sortedProducts) {
			if (product.Reward <= 0) continue;

			if (neededCurrency <= product.Reward + currancyBalance) {
				return product;
			}
		}

		// return the biggest one, because nothing fits
		return sortedProducts[sortedProducts.Count - 1];
	}

	#region Soomla store callback


	void OnSoomlaStoreInitialized () {
	}

	void OnCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int currentBalance, int amountAdded) {
	}
	
	void OnGoodBalanceChanged(VirtualGood good, int currentBalance, int amountAdded) {
	}
	
	void OnMarketPurchaseStarted (PurchasableVirtualItem pvi) {
		// The indexer throws KeyNotFoundException if the item id is not among products.
		if (OnAttemptIAP != null) OnAttemptIAP(products[pvi.ItemId]);
	}
	
	void OnMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {

		// Item ids containing "Hero" are treated as heroes: unlocked, saved, broadcast and logged
		// with the current stage and flower balance.
		if (pvi.ItemId.Contains(IAPManager.HERO_CATEGORY)) {
			saveData.UnlockHero(pvi.ItemId);
			saveData.Save();

			Messenger<string>.Broadcast ("EventPurchaseSuccessful", pvi.ItemId, MessengerMode.DONT_REQUIRE_LISTENER);
			
			MetricsManager.LogBuyHeroEvent(pvi.ItemId, 
			                               Singleton<GameHandler>.Instance.LevelManager.CurrentStageId, 
			                               StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID));
		}

		// Requires "orderId" in extra and the item id in products; otherwise the indexers throw.
		if (OnIAPSucceeded != null) OnIAPSucceeded(products[pvi.ItemId], extra["orderId"]);

	}

	void OnMarketPurchaseCancelled (PurchasableVirtualItem pvi) {
	}
	
	void OnMarketRefund (PurchasableVirtualItem pvi) {
	}
	
	void OnMarketItemsRefreshStarted () {
	}
	
	void OnMarketItemsRefreshFinished (List<MarketItem> items) {
	}
	
	void OnRestoreTransactionsStarted () {
	}
	
	void OnRestoreTransactionsFinished (bool success) {
	}
	
	void OnItemPurchaseStarted (PurchasableVirtualItem pvi) {
	}
	
	void OnItemPurchased (PurchasableVirtualItem pvi, string payload) {
	}
	
	void OnBillingSupported () {
	}
	
	void OnBillingNotSupported () {
	}
	
	void OnUnexpectedErrorInStore (string message) {
		ErrorLog.Log("UnexpectedErrorInStore", message);

		if (OnIAPFailed != null) {
			// currentlySelectedItemId stays null until Purchase runs, and Dictionary.ContainsKey
			// throws ArgumentNullException on a null key.
			IAP product = GetProduct(currentlySelectedItemId);
			OnIAPFailed(product, message);
		}
	}

	#endregion
}
