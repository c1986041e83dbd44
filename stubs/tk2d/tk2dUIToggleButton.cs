// Stand-in for tk2dUIToggleButton: a click flips IsOn, shows the on or off object and raises OnToggle.
using System;
using UnityEngine;

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	public GameObject offStateGO;
	public GameObject onStateGO;
	[SerializeField]
	private bool isOn = true;
	[SerializeField]
	private bool isInToggleGroup;
	public string SendMessageOnToggleMethodName = "";

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn != value)
			{
				isOn = value;
				SetState();
				if (OnToggle != null)
				{
					OnToggle(this);
				}
				DoSendMessage(SendMessageOnToggleMethodName, this);
			}
		}
	}

	/// <summary>
	/// In a group a click only turns the button on; the group turns the others off.
	/// </summary>
	public bool IsInToggleGroup
	{
		get { return isInToggleGroup; }
		set { isInToggleGroup = value; }
	}

	private void Awake()
	{
		SetState();
	}

	private void OnEnable()
	{
		if (Item != null)
		{
			Item.OnClick += ButtonClick;
		}
	}

	private void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick -= ButtonClick;
		}
	}

	private void ButtonClick()
	{
		if (!isInToggleGroup || !isOn)
		{
			IsOn = !IsOn;
		}
	}

	private void SetState()
	{
		ChangeGameObjectActiveStateForAlternateGO(onStateGO, offStateGO, isOn);
	}
}
