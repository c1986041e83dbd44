// Stand-in for Soomla.Store.VirtualGood: a good whose balance changes raise OnGoodBalanceChanged.
using UnityEngine;

namespace Soomla.Store
{
	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		private string BalanceKey
		{
			get { return "good." + ItemId + ".balance"; }
		}

		internal override int Give(int amount)
		{
			int balance = AddToBalance(BalanceKey, amount);
			StoreEvents.OnGoodBalanceChanged(this, balance, amount);
			return balance;
		}

		internal override int Take(int amount)
		{
			int balance = RemoveFromBalance(BalanceKey, ref amount);
			StoreEvents.OnGoodBalanceChanged(this, balance, -amount);
			return balance;
		}

		/// <summary>
		/// This reads plain PlayerPrefs, whereas Soomla keeps balances in its own encrypted
		/// storage.
		/// </summary>
		internal override int GetBalance()
		{
			return PlayerPrefs.GetInt(BalanceKey);
		}
	}
}
