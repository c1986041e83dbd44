/// <summary>
/// One item of the item shop as shown: its key, name and description, the price in flowers of a
/// pack, how many the player has, how many a pack holds and the stage that unlocks it.
/// </summary>
public class ItemShopItemUIModel
{
	public string key;
	public string name;
	public string description;
	public int cost;
	public int amount;
	public int quantity;
	public int unlockStage;

	public ItemShopItemUIModel(string key, string name, string description, int cost, int amount, int quantity, int unlockStage)
	{
		this.key = key;
		this.name = name;
		this.description = description;
		this.cost = cost;
		this.amount = amount;
		this.quantity = quantity;
		this.unlockStage = unlockStage;
	}
}
