// Stand-in for Soomla.Store.PurchaseWithMarket: a purchase with real money; the stand-in market answers unpaid (cancelled) unless MarketStandIn.AnswerPaid.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}

		internal override void Buy(string payload)
		{
			PurchasableVirtualItem item = AssociatedItem;
			StoreEvents.OnMarketPurchaseStarted(item);
			if (!MarketStandIn.AnswerPaid)
			{
				Debug.Log("Market: purchase of " + MarketItem.ProductId + " answered unpaid (cancelled)");
				StoreEvents.OnMarketPurchaseCancelled(item);
				return;
			}
			string orderId = MarketStandIn.NextOrderId();
			Debug.Log("Market: purchase of " + MarketItem.ProductId + " answered paid, order " + orderId);
			// The market has given the item by the time the game hears of the purchase.
			item.Give(1);
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra["orderId"] = orderId;
			StoreEvents.OnMarketPurchase(item, payload, extra);
			StoreEvents.OnItemPurchased(item, payload);
		}
	}
}
