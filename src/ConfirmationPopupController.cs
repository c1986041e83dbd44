/*
 * Turns clicks on the two tk2d buttons into the OnYes and OnNo callbacks, and writes the header
 * and button labels into their text meshes. The click handlers are attached only while the object
 * is enabled, so a disabled popup answers nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Yes/no popup of the level builder. The question is HeaderText; as the exit prompt, FileHasChanged
/// picks it instead, warning of unsaved changes. Its owner hides it after an answer.
/// </summary>
public class ConfirmationPopupController : MonoBehaviour
{
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	public tk2dTextMesh headerTextMesh;
	public tk2dTextMesh yesButtonTextMesh;
	public tk2dTextMesh noButtonTextMesh;

	public string unsavedChangesText = "The map has unsaved changes. Exit anyway?";
	public string noChangesText = "Exit the level builder?";

	public Action OnYes;
	public Action OnNo;

	private bool fileHasChanged;

	public string HeaderText
	{
		get
		{
			return headerTextMesh.text;
		}

		set
		{
			SetText(headerTextMesh, value);
		}
	}

	public string YesButtonText
	{
		get
		{
			return yesButtonTextMesh.text;
		}

		set
		{
			SetText(yesButtonTextMesh, value);
		}
	}

	public string NoButtonText
	{
		get
		{
			return noButtonTextMesh.text;
		}

		set
		{
			SetText(noButtonTextMesh, value);
		}
	}

	public bool FileHasChanged
	{
		get
		{
			return fileHasChanged;
		}

		set
		{
			fileHasChanged = value;
			// Setting FileHasChanged overwrites any HeaderText set before it, so a custom question
			// has to be assigned after it.
			HeaderText = fileHasChanged ? unsavedChangesText : noChangesText;
		}
	}

	private void OnEnable()
	{
		// Paired with the removals in OnDisable, so enabling the popup again does not attach a
		// handler twice.
		yesButton.OnClick += OnYesClick;
		noButton.OnClick += OnNoClick;
	}

	private void OnDisable()
	{
		yesButton.OnClick -= OnYesClick;
		noButton.OnClick -= OnNoClick;
	}

	private void OnYesClick()
	{
		if (OnYes != null)
		{
			OnYes();
		}
	}

	private void OnNoClick()
	{
		if (OnNo != null)
		{
			OnNo();
		}
	}

	private static void SetText(tk2dTextMesh textMesh, string text)
	{
		textMesh.text = text;
		// Commit makes tk2d redraw the mesh; until then a new text is not shown.
		textMesh.Commit();
	}
}
