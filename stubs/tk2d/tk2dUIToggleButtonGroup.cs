// Stand-in for tk2dUIToggleButtonGroup: toggle buttons of which one is on; SelectedIndex picks it and OnChange tells.
using System;
using UnityEngine;

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	[SerializeField]
	private tk2dUIToggleButton[] toggleBtns = new tk2dUIToggleButton[0];
	[SerializeField]
	private int selectedIndex;
	private tk2dUIToggleButton selectedToggleButton;

	public event Action<tk2dUIToggleButtonGroup> OnChange;

	public tk2dUIToggleButton[] ToggleBtns
	{
		get { return toggleBtns; }
	}

	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			if (selectedIndex != value)
			{
				selectedIndex = value;
				SetToggleButtonUsingSelectedIndex();
			}
		}
	}

	public tk2dUIToggleButton SelectedToggleButton
	{
		get { return selectedToggleButton; }
	}

	private void Awake()
	{
		Setup();
	}

	/// <summary>
	/// Puts these buttons in the group in place of the old ones.
	/// </summary>
	public void AddNewToggleButtons(tk2dUIToggleButton[] newToggleBtns)
	{
		foreach (tk2dUIToggleButton button in toggleBtns ?? new tk2dUIToggleButton[0])
		{
			if (button != null)
			{
				button.IsInToggleGroup = false;
				button.OnToggle -= ButtonToggle;
			}
		}
		toggleBtns = newToggleBtns;
		selectedToggleButton = null;
		Setup();
	}

	private void Setup()
	{
		toggleBtns = toggleBtns ?? new tk2dUIToggleButton[0];
		foreach (tk2dUIToggleButton button in toggleBtns)
		{
			if (button != null)
			{
				button.IsInToggleGroup = true;
				button.IsOn = false;
				button.OnToggle += ButtonToggle;
			}
		}
		SetToggleButtonUsingSelectedIndex();
	}

	private void ButtonToggle(tk2dUIToggleButton button)
	{
		if (button.IsOn)
		{
			int index = Array.IndexOf(toggleBtns, button);
			if (index >= 0)
			{
				SelectedIndex = index;
			}
		}
	}

	private void SetToggleButtonUsingSelectedIndex()
	{
		if (selectedToggleButton != null)
		{
			selectedToggleButton.IsOn = false;
		}
		selectedToggleButton = selectedIndex >= 0 && selectedIndex < toggleBtns.Length ? toggleBtns[selectedIndex] : null;
		if (selectedToggleButton != null)
		{
			selectedToggleButton.IsOn = true;
		}
		if (OnChange != null)
		{
			OnChange(this);
		}
	}
}
