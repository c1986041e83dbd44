// Stand-in for Soomla.Store.LifetimeVG: a good bought once and kept, its balance 0 or 1.
namespace Soomla.Store
{
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		internal override int Give(int amount)
		{
			if (amount > 1)
			{
				amount = 1;
			}
			int balance = GetBalance();
			if (balance < 1)
			{
				return base.Give(amount);
			}
			return 1;
		}

		internal override int Take(int amount)
		{
			if (amount > 1)
			{
				amount = 1;
			}
			int balance = GetBalance();
			if (balance > 0)
			{
				return base.Take(amount);
			}
			return 0;
		}
	}
}
