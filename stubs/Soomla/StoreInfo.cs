// Stand-in for Soomla.Store.StoreInfo: the catalogue of virtual items read from the game's IStoreAssets.
using System.Collections.Generic;

namespace Soomla.Store
{
	internal static class StoreInfo
	{
		private static Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		internal static void SetStoreAssets(IStoreAssets storeAssets)
		{
			items.Clear();
			// Soomla reads the currencies, packs, goods and then the categories, which may list the goods.
			foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
			{
				items[currency.ItemId] = currency;
			}
			foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
			{
				items[pack.ItemId] = pack;
			}
			foreach (VirtualGood good in storeAssets.GetGoods())
			{
				items[good.ItemId] = good;
			}
			storeAssets.GetCategories();
		}

		internal static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (itemId == null || !items.TryGetValue(itemId, out item))
			{
				throw new VirtualItemNotFoundException("ItemId", itemId);
			}
			return item;
		}
	}
}
