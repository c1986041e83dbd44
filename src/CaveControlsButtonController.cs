using UnityEngine;

/// <summary>
/// One button of the cave controls: its tk2dUIItem, its hold progress (upgrade and sell) and its
/// price (upgrade and sell). An unavailable button is grayed and takes no press.
/// </summary>
public class CaveControlsButtonController : MonoBehaviour
{
	public tk2dUIItem button;
	public CaveUICircularProgressController progressController;

	public tk2dSprite icon;
	public tk2dTextMesh priceText;
	public tk2dSprite priceIcon;

	public string pebbleIconName = "currencyIconStoneSmall";
	public string flowerIconName = "upgradeFlower";

	private bool available = true;

	public bool Available
	{
		get { return available; }
		set
		{
			available = value;
			icon.color = available ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f);
			button.enabled = available;
		}
	}

	/// <summary>
	/// Shows the amount and its currency; an amount the player can't pay is written in gray.
	/// </summary>
	public void SetPrice(int amount, CurrencyType currency, bool affordable)
	{
		priceText.text = amount.ToString();
		priceText.color = affordable ? new Color(1f, 1f, 155f / 255f, 1f) : Color.gray;
		priceText.Commit();
		priceIcon.SetSprite(currency == CurrencyType.Flowers ? flowerIconName : pebbleIconName);
	}
}
