// Stand-in for tk2dUIUpDownButton: shows its down object while its item is pressed and its up object otherwise.
using System;
using UnityEngine;

public class tk2dUIUpDownButton : tk2dUIBaseItemControl
{
	public GameObject upStateGO;
	public GameObject downStateGO;
	private bool forcedDown;

	private void Awake()
	{
		SetState(false);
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
	/// Shows the down state for good.
	/// </summary>
	public void ForceStateDown()
	{
		forcedDown = true;
		SetState(true);
	}

	private void Down()
	{
		SetState(true);
	}

	private void Up()
	{
		SetState(forcedDown);
	}

	private void SetState(bool down)
	{
		ChangeGameObjectActiveStateForAlternateGO(downStateGO, upStateGO, down);
	}
}
