/*
 * Relays toolbar button clicks to optional Action callbacks that a host assigns, and tints the pan
 * and move icons to show which of those two modes is active. Start wires each button's OnClick to
 * its own handler. Only Pan and Move are tracked in activeToolbarButton; the other buttons just
 * invoke their callback and change no highlight. SetDefaultActiveButton sets the first mode only
 * while none is active, so calling it after a pan or move click has no effect.
 */
using System;

using UnityEngine;

public class MapEditorToolbarController : MonoBehaviour
{
	public enum ToolbarButton
	{
		Pan,
		Move,
		None
	}

	public tk2dUIItem				panButton;
	public tk2dUIItem				moveButton;
	public tk2dUIItem				rotateButton;
	public tk2dUIItem				deleteButton;
	public tk2dUIItem				saveButton;
	public tk2dUIItem				editMapSizeButton;
	public tk2dUIItem				zEditorButton;
	public tk2dUIItem				flipVButton;
	public tk2dUIItem				flipHButton;

	public tk2dSprite				panButtonIcon;
	public tk2dSprite				moveButtonIcon;
	public tk2dSprite				rotateButtonIcon;
	
	public Action					OnEditMapSize;
	public Action					OnPan;
	public Action					OnMove;
	public Action					OnRotate;
	public Action					OnEditZOrder;
	public Action					OnDelete;
	public Action					OnSave;
	public Action					OnFlipV;
	public Action					OnFlipH;

	public Color					activeColor = new Color(0.647f, 0.062f, 0.568f);

	/// <summary>
	/// None means no mode has been chosen yet; SetDefaultActiveButton acts only while it holds this
	/// value.
	/// </summary>
	private ToolbarButton			activeToolbarButton		= ToolbarButton.None;
	/// <summary>
	/// Put back on the icon of the mode being left, while activeColor goes on the icon of the mode
	/// being entered.
	/// </summary>
	private Color					normalColor				= new Color(1.0f, 1.0f, 1.0f);
	
	
	private void Start()
	{
		panButton.OnClick			+= OnPanButtonClick;
		moveButton.OnClick			+= OnMoveButtonClick;
		rotateButton.OnClick		+= OnRotateButtonClick;
		deleteButton.OnClick		+= OnDeleteButtonClick;
		saveButton.OnClick			+= OnSaveButtonClick;
		editMapSizeButton.OnClick	+= OnEditMapSizeButtonClick;
		zEditorButton.OnClick		+= OnZEditorButtonClick;
		flipVButton.OnClick			+= OnFlipVButtonClick;
		flipHButton.OnClick			+= OnFlipHButtonClick;
	}
	
	public void SetDefaultActiveButton(ToolbarButton button)
	{
		if (activeToolbarButton != ToolbarButton.None)
			return;

		activeToolbarButton = button;
		Activate(button);
	}
	

	private void OnPanButtonClick()
	{
		// Clicking the mode that is already active does nothing, so OnPan fires only on a real
		// switch.
		if (activeToolbarButton == ToolbarButton.Pan)
			return;
		
		Activate(ToolbarButton.Pan);
		
		// Runs on the old mode after the new icon is lit; when the old mode is None, Deactivate
		// matches no case and nothing changes.
		Deactivate(activeToolbarButton);
		activeToolbarButton			= ToolbarButton.Pan;
		
		if (OnPan != null)
			OnPan();
	}
	
	private void OnMoveButtonClick()
	{
		if (activeToolbarButton == ToolbarButton.Move)
			return;
						
		Activate(ToolbarButton.Move);
		
		Deactivate(activeToolbarButton);
		activeToolbarButton			= ToolbarButton.Move;
		
		if (OnMove != null)
			OnMove();
	}
	
	/// <summary>
	/// Rotate and the buttons below have no selected state; they only forward the click.
	/// </summary>
	private void OnRotateButtonClick()
	{
		if (OnRotate != null)
			OnRotate();
	}
				
	private void OnDeleteButtonClick()
	{
		if (OnDelete != null)
			OnDelete();
	}
	
	private void OnSaveButtonClick()
	{
		if (OnSave != null)
			OnSave();
	}
	
	private void OnEditMapSizeButtonClick()
	{
		if (OnEditMapSize != null)
			OnEditMapSize(); 
	}
	
	private void OnZEditorButtonClick()
	{
		if (OnEditZOrder != null)
			OnEditZOrder();
	}
	
	private void OnFlipVButtonClick()
	{
		if (OnFlipV != null)
			OnFlipV();
	}
	
	private void OnFlipHButtonClick()
	{
		if (OnFlipH != null)
			OnFlipH();
	}
	
	/// <summary>
	/// Any value other than Pan or Move, None included, falls through the switch and changes no
	/// icon.
	/// </summary>
	private void Activate(ToolbarButton button)
	{
		switch(button)
		{
		case ToolbarButton.Pan:
			panButtonIcon.color = activeColor;
			break;
			
		case ToolbarButton.Move:
			moveButtonIcon.color = activeColor;
			break;
		}
	}
	
	private void Deactivate(ToolbarButton button)
	{
		switch(button)
		{
		case ToolbarButton.Pan:
			panButtonIcon.color = normalColor;
			break;
			
		case ToolbarButton.Move:
			moveButtonIcon.color = normalColor;
			break;
		}
	}	
}
