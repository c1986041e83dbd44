// Stand-in for Soomla.Store.PurchasableVirtualItem: an item bought through its PurchaseType.
namespace Soomla.Store
{
	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			PurchaseType.AssociatedItem = this;
		}
	}
}
