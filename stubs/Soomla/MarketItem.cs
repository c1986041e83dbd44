// Stand-in for Soomla.Store.MarketItem: a product of the app store, by id and price.
namespace Soomla.Store
{
	public class MarketItem
	{
		public string ProductId;
		public double Price;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}
}
