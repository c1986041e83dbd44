using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item shop's list: a view per item, copied from itemTemplate, named "ShopItem_" and the
/// item's key, side by side itemSpacing apart. Views left over from a longer list are hidden.
/// </summary>
public class ItemShopItemsController : MonoBehaviour
{
	public ItemShopButtonController itemTemplate;
	public float itemSpacing = 110f;
	public List<ItemShopItem> itemViews = new List<ItemShopItem>();

	public void Show(ItemShopItemUIModel[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (i == itemViews.Count)
			{
				ItemShopItem newItem = new ItemShopItem();
				newItem.itemView = ((ItemShopButtonController)Instantiate(itemTemplate)).gameObject;
				newItem.itemView.transform.parent = transform;
				newItem.itemView.transform.localPosition = new Vector3(i * itemSpacing, 0f, 0f);
				itemViews.Add(newItem);
			}

			ItemShopItem item = itemViews[i];
			item.key = items[i].key;
			item.itemView.name = "ShopItem_" + item.key;
			item.itemView.SetActive(true);
			item.itemView.GetComponent<ItemShopButtonController>().Model = items[i];
		}

		for (int i = items.Length; i < itemViews.Count; i++)
		{
			itemViews[i].itemView.SetActive(false);
		}
	}
}
