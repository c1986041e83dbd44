using UnityEngine;

/// <summary>
/// An item's button in the item shop's list: shows the item (Model) on its label, and a tap on it
/// chooses the item for everyone listening to "ItemShopButtonController.ItemSelected" (the preview,
/// the tutorial).
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class ItemShopButtonController : MonoBehaviour
{
	public const string EventItemSelected = "ItemShopButtonController.ItemSelected";

	public tk2dTextMesh label;

	private ItemShopItemUIModel model;

	public ItemShopItemUIModel Model
	{
		get { return model; }
		set
		{
			model = value;
			label.text = string.Format("{0} x{1}  {2}", model.name, model.amount, model.cost);
			label.Commit();
		}
	}

	private void OnEnable()
	{
		GetComponent<tk2dUIItem>().OnClick += OnClick;
	}

	private void OnDisable()
	{
		GetComponent<tk2dUIItem>().OnClick -= OnClick;
	}

	private void OnClick()
	{
		gameObject.BroadcastGlobal<ItemShopButtonController>(EventItemSelected, this);
	}
}
