// Stand-in for Soomla.Store.VirtualItem: an item of the store with a name, an id and a balance kept in PlayerPrefs.
using UnityEngine;

namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public string Name;
		public string Description;
		private string itemId;

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			this.itemId = itemId;
		}

		public string ItemId
		{
			get { return itemId; }
		}

		internal abstract int Give(int amount);

		internal abstract int Take(int amount);

		internal abstract int GetBalance();

		protected static int AddToBalance(string key, int amount)
		{
			int balance = PlayerPrefs.GetInt(key) + amount;
			PlayerPrefs.SetInt(key, balance);
			PlayerPrefs.Save();
			return balance;
		}

		// As Soomla's storage: a balance never goes below 0, and then the change counts as none.
		protected static int RemoveFromBalance(string key, ref int amount)
		{
			int balance = PlayerPrefs.GetInt(key) - amount;
			if (balance < 0)
			{
				balance = 0;
				amount = 0;
			}
			PlayerPrefs.SetInt(key, balance);
			PlayerPrefs.Save();
			return balance;
		}
	}
}
