using System;
using UnityEngine;

/// <summary>
/// Popup that asks for one line of text: Set hands on the typed text, Cancel asks to close. While
/// the field is empty it shows EmptyDisplayText as a hint. Its owner hides it.
/// </summary>
public class InputPopupController : MonoBehaviour
{
	public tk2dTextMesh headerTextMesh;
	public tk2dUITextInput textInput;
	public tk2dTextMesh fieldTextMesh;
	public tk2dUIItem setButton;
	public tk2dUIItem cancelButton;

	public Action<string> OnSet;
	public Action OnCancel;

	private string emptyDisplayText = string.Empty;

	public string HeaderText
	{
		get
		{
			return headerTextMesh.text;
		}

		set
		{
			headerTextMesh.text = value;
			headerTextMesh.Commit();
		}
	}

	public string EmptyDisplayText
	{
		get
		{
			return emptyDisplayText;
		}

		set
		{
			emptyDisplayText = value;
			ShowField();
		}
	}

	private void OnEnable()
	{
		setButton.OnClick += OnSetClick;
		cancelButton.OnClick += OnCancelClick;
	}

	private void OnDisable()
	{
		setButton.OnClick -= OnSetClick;
		cancelButton.OnClick -= OnCancelClick;
	}

	private void Update()
	{
		ShowField();
	}

	private void ShowField()
	{
		string shown = string.IsNullOrEmpty(textInput.Text) ? emptyDisplayText : textInput.Text;
		if (fieldTextMesh.text != shown)
		{
			fieldTextMesh.text = shown;
			fieldTextMesh.Commit();
		}
	}

	private void OnSetClick()
	{
		if (OnSet != null)
		{
			OnSet(textInput.Text);
		}
	}

	private void OnCancelClick()
	{
		if (OnCancel != null)
		{
			OnCancel();
		}
	}
}
