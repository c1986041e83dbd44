using Soomla.Store;
using UnityEngine;

/// <summary>
/// The flower counter of the level's HUD: shows the player's flowers (a store currency). ShowUI
/// shows or hides the counter.
/// </summary>
public class FlowerCounterController : MonoBehaviour
{
	/// <summary>
	/// The counter, a child of this object.
	/// </summary>
	public GameObject counter;
	public tk2dTextMesh flowerText;

	void OnEnable()
	{
		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
	}

	void OnDisable()
	{
		StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
	}

	void Start()
	{
		ShowFlowers(StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID));
	}

	public void ShowUI(bool show)
	{
		counter.SetActive(show);
	}

	private void OnCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
	{
		if (currency.ItemId.Equals(IAPManager.FLOWER_CURRENCY_ID))
		{
			ShowFlowers(balance);
		}
	}

	private void ShowFlowers(int flowers)
	{
		flowerText.text = flowers.ToString();
		flowerText.Commit();
	}
}
