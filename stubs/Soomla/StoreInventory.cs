// Stand-in for Soomla.Store.StoreInventory: buys, gives, takes and reads the local balances (kept in PlayerPrefs).
namespace Soomla.Store
{
	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			BuyItem(itemId, "");
		}

		public static void BuyItem(string itemId, string payload)
		{
			PurchasableVirtualItem item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			item.PurchaseType.Buy(payload);
		}

		public static void GiveItem(string itemId, int amount)
		{
			StoreInfo.GetItemByItemId(itemId).Give(amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			StoreInfo.GetItemByItemId(itemId).Take(amount);
		}

		public static int GetItemBalance(string itemId)
		{
			return StoreInfo.GetItemByItemId(itemId).GetBalance();
		}
	}
}
