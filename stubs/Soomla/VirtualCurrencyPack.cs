// Stand-in for Soomla.Store.VirtualCurrencyPack: a pack that gives (or takes) an amount of one currency; it has no balance itself.
namespace Soomla.Store
{
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		internal override int Give(int amount)
		{
			StoreInfo.GetItemByItemId(CurrencyItemId).Give(CurrencyAmount * amount);
			return 0;
		}

		internal override int Take(int amount)
		{
			StoreInfo.GetItemByItemId(CurrencyItemId).Take(CurrencyAmount * amount);
			return 0;
		}

		internal override int GetBalance()
		{
			return 0;
		}
	}
}
