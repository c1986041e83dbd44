using UnityEngine;

using System.Collections.Generic;

using Soomla;
using Soomla.Store;

/// <summary>
/// Store assets built from the IAP list; IAPS must be set before the store calls GetGoods or
/// GetCurrencyPacks.
/// </summary>
public class IAPManager : IStoreAssets {
	
	/// <summary>
	/// StoreManager and RedeemCredits use this id to give and read flower balances.
	/// </summary>
	public static string FLOWER_CURRENCY_ID = "FLOWER_CURRENCY_ID";
	
	public static string HERO_CATEGORY = "Hero";
	public static string FLOWER_CATEGORY = "flower";

	public static string LIFE_TIME_GOOD_KEY = "lifeTimeGood";
	public static string CURRENCY_PACK_KEY = "currencyPack";
	
	public static VirtualCurrency FLOWER_CURRENCY = 
		new VirtualCurrency(
		                "Flower",
		                "Flower Currency",
		                FLOWER_CURRENCY_ID
		                );

	private List<IAP> iaps;
	public List<IAP> IAPS {
		get { return iaps; }
		set { iaps = value; }
	}

	/// <summary>
	/// Gets the current version of the StoreAssets.
	/// It is used to know if a local version of StoreInfo should be updated.
	/// </summary>
	/// <returns>The current version of the StoreAssets</returns>
	public int GetVersion() {
		return 0;
	}
	
	/// <summary>
	/// Retrieves the virtual currencies that available in the game.
	/// </summary>
	/// <returns>Array of virtual currencies</returns>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{FLOWER_CURRENCY};
	}
	
	/// <summary>
	/// Retrieves the virtual goods that available in the game.
	/// </summary>
	/// <returns>Array of virtual goods</returns>
	public VirtualGood[] GetGoods() {
		// Only items whose Type equals LIFE_TIME_GOOD_KEY become lifetime goods; other types are
		// skipped here.
		foreach (IAP item in iaps) {
			if (item.Type.Equals(LIFE_TIME_GOOD_KEY)) {
				VirtualGood lifeTimeGood = new LifetimeVG (
					item.Name, string.Empty, item.ItemId,
					new PurchaseWithMarket(item.Id, item.Price));
				goods.Add(lifeTimeGood);
			}
		}
		
		return goods.ToArray();
	}

	// data structures
	private List<VirtualCurrencyPack> currencyPacks = new List<VirtualCurrencyPack>();
	private List<VirtualGood> goods = new List<VirtualGood>();

	/// <summary>
	/// Retrieves the virtual currency packs that available in the game.
	/// </summary>
	/// <returns>Array of virtual currency pack</returns>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		// Each pack grants item.Reward units of the flower currency; items of other types are
		// skipped.
		foreach (IAP item in iaps) {
			if (item.Type.Equals(CURRENCY_PACK_KEY)) {
				VirtualCurrencyPack currencyPack = new VirtualCurrencyPack (
					item.Name, string.Empty, item.ItemId, item.Reward, 
					FLOWER_CURRENCY_ID, new PurchaseWithMarket(item.Id, item.Price));
				currencyPacks.Add(currencyPack);
			}
		}
		
		return currencyPacks.ToArray();
	}

	/// <summary>
	/// Retrieves the virtual categories of goods defined in the game.
	/// </summary>
	/// <returns>Array of virtual categories</returns>
	public VirtualCategory[] GetCategories() {
		// Every good gathered into goods is listed under the Hero category, so its contents depend
		// on GetGoods running first.
		List<string> heroes = new List<string>();
		foreach (VirtualGood good in goods) {
			heroes.Add(good.ItemId);
		}

		VirtualCategory heroCategory = new VirtualCategory(HERO_CATEGORY, heroes);
		return new VirtualCategory[]{heroCategory};
	}
}
