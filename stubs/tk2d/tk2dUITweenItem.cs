// Stand-in for tk2dUITweenItem: scales its object to onDownScale while its item is pressed (at once, without the tween).
using System;
using UnityEngine;

public class tk2dUITweenItem : tk2dUIBaseItemControl
{
	public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
	private Vector3 onUpScale;
	private bool forcedDown;

	private void Awake()
	{
		onUpScale = transform.localScale;
	}

	private void OnEnable()
	{
		if (Item != null)
		{
			Item.OnDown += Down;
			Item.OnUp += Up;
		}
	}

	private void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnDown -= Down;
			uiItem.OnUp -= Up;
		}
	}

	/// <summary>
	/// Keeps the down scale for good.
	/// </summary>
	public void ForceDown()
	{
		forcedDown = true;
		Down();
	}

	private void Down()
	{
		transform.localScale = onDownScale;
	}

	private void Up()
	{
		if (!forcedDown)
		{
			transform.localScale = onUpScale;
		}
	}
}
