using UnityEngine;

/// <summary>
/// The item shop's close button: a tap closes the shop.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class ItemShopCloseButtonController : MonoBehaviour
{
	public tk2dUIItem button;

	private void Awake()
	{
		button = GetComponent<tk2dUIItem>();
	}

	private void OnEnable()
	{
		button.OnClick += OnClick;
	}

	private void OnDisable()
	{
		button.OnClick -= OnClick;
	}

	private void OnClick()
	{
		GetComponentInParent<ItemShopController>().Close();
	}
}
