using UnityEngine;

/// <summary>
/// The item shop's preview of the chosen item: its name, description, count and the price of a
/// pack on the text, and the buy button that buys a pack through the shop.
/// </summary>
public class ItemShopPreviewController : MonoBehaviour
{
	public tk2dTextMesh text;
	public tk2dUIItem buyButton;

	private ItemShopItemUIModel model;

	public ItemShopItemUIModel Model
	{
		get { return model; }
	}

	private void OnEnable()
	{
		buyButton.OnClick += OnBuy;
		gameObject.AddGlobalEventListener<ItemShopButtonController>(ItemShopButtonController.EventItemSelected, OnItemSelected);
	}

	private void OnDisable()
	{
		buyButton.OnClick -= OnBuy;
		gameObject.RemoveGlobalEventListener<ItemShopButtonController>(ItemShopButtonController.EventItemSelected, OnItemSelected);
	}

	public void Show(ItemShopItemUIModel item)
	{
		model = item;
		text.text = string.Format("{0}: {1} You have {2}. {3} for {4} flowers", model.name, model.description, model.amount, model.quantity, model.cost);
		text.Commit();
	}

	private void OnItemSelected(ItemShopButtonController button)
	{
		Show(button.Model);
	}

	private void OnBuy()
	{
		GetComponentInParent<ItemShopController>().Buy(model);
	}
}
