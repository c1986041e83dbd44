using System;
using System.Collections.Generic;

// A store product as the config lists it: the product with its store item id, its kind
// ("currencyPack" or "lifeTimeGood") and the value sent with its purchase event.
[Serializable]
public class IAP : IAPProduct
{
	public string ItemId;
	public string Type;
	public float EventValue;

	public IAP()
	{
	}

	public IAP(Dictionary<string, string> row)
	{
		Id = row.Text("Id");
		ItemId = row.Text("ItemId");
		Name = row.Text("Name");
		Type = row.Text("Type");
		Reward = row.Int("Reward");
		Price = row.Float("Price");
		EventValue = row.Float("EventValue");
	}
}
