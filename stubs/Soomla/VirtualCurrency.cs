// Stand-in for Soomla.Store.VirtualCurrency: a currency whose balance changes raise OnCurrencyBalanceChanged.
using UnityEngine;

namespace Soomla.Store
{
	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
		{
		}

		private string BalanceKey
		{
			get { return "currency." + ItemId + ".balance"; }
		}

		/// <summary>
		/// This always raises the event, whereas Soomla's Give and Take take a notify flag that can
		/// skip it.
		/// </summary>
		internal override int Give(int amount)
		{
			int balance = AddToBalance(BalanceKey, amount);
			StoreEvents.OnCurrencyBalanceChanged(this, balance, amount);
			return balance;
		}

		internal override int Take(int amount)
		{
			int balance = RemoveFromBalance(BalanceKey, ref amount);
			StoreEvents.OnCurrencyBalanceChanged(this, balance, -amount);
			return balance;
		}

		internal override int GetBalance()
		{
			return PlayerPrefs.GetInt(BalanceKey);
		}
	}
}
