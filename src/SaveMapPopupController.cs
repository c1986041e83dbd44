/*
 * Shows a filename text input with save and cancel buttons, passing the input's current text to
 * Save or signalling Cancel.
 */
using System;

using UnityEngine;

public class SaveMapPopupController : MonoBehaviour
{
	public tk2dUIItem				saveButton;
	public tk2dUIItem				cancelButton;
	public tk2dUITextInput			textInput;
	
	public Action<string>			Save;
	public Action					Cancel;
	
	
	private string					currentFilename;
	
	public string					CurrentFilename
	{
		get
		{
			return currentFilename;
		}
		
		set
		{
			currentFilename					= value;
			
			// A null filename is stored but leaves the text already in the input unchanged.
			if (currentFilename != null)
			{
				textInput.Text				= currentFilename;
			}
		}
	}
	
	
	private void Start()
	{
		saveButton.OnClick					+= OnSaveClick;
		cancelButton.OnClick				+= OnCancelClick;
	}
	
	private void OnSaveClick()
	{
		if (Save != null)
			Save(textInput.Text);
	}
	
	private void OnCancelClick()
	{
		if (Cancel != null)
			Cancel();
	}
}
