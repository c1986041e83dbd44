using System;
using System.Xml.Serialization;

// How many of an item the player holds and its upgrade level.
[Serializable]
public class ItemAbilityStatus
{
	public string itemKey;
	public int count;
	public int level;

	[XmlIgnore]
	public int Count
	{
		get { return count; }
		set { count = value; }
	}

	public ItemAbilityStatus()
	{
	}

	public ItemAbilityStatus(string itemKey, int count, int level)
	{
		this.itemKey = itemKey;
		this.count = count;
		this.level = level;
	}
}
