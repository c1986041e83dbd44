using System;
using UnityEngine;

/// <summary>
/// An item's view in the item shop's list, by the item's key.
/// </summary>
[Serializable]
public class ItemShopItem
{
	public string key;
	public GameObject itemView;
}
