using System;
using UnityEngine;

/// <summary>
/// The level builder main menu's load/edit popup: opens the list of saved maps, where they are
/// played, edited, renamed or deleted. Back returns to the main menu, close closes both menus.
/// </summary>
public class LevelBuilderLoadEditMenuController : MonoBehaviour
{
	public tk2dUIItem mapListButton;
	public tk2dUIItem backButton;
	public tk2dUIItem closeButton;

	public Action OnBackToLevelBuilderMainMenu;
	public Action OnCloseLevelBuilderLoadEditMenu;

	private void Start()
	{
		mapListButton.OnClick += OnMapListButtonClick;
		backButton.OnClick += OnBackButtonClick;
		closeButton.OnClick += OnCloseButtonClick;
	}

	private void OnMapListButtonClick()
	{
		Application.LoadLevel("LevelBuilderMapSelect");
	}

	private void OnBackButtonClick()
	{
		if (OnBackToLevelBuilderMainMenu != null)
		{
			OnBackToLevelBuilderMainMenu();
		}
		Destroy(gameObject);
	}

	private void OnCloseButtonClick()
	{
		if (OnCloseLevelBuilderLoadEditMenu != null)
		{
			OnCloseLevelBuilderLoadEditMenu();
		}
		Destroy(gameObject);
	}
}
