/*
 * Lets the user step a 1-based number from 1 to CollectionCount with up and down buttons while
 * skipping one restricted number. Each assignment to SelectedNumber raises OnSelectedNumberChanged
 * and writes the number to the text mesh.
 */
using System;

using UnityEngine;

public class WaypointChooserController : MonoBehaviour
{
	public tk2dSprite			currentCollectionBG;
	public tk2dTextMesh			currentCollectionText;
	public tk2dUIItem			upButton;
	public tk2dUIItem			downButton;
	
	public Action				OnSelectedNumberChanged;
	
	private int					restrictedNumber				= 0;
	public int					RestrictedNumber
	{
		get
		{
			return restrictedNumber;
		}
		
		set
		{
			restrictedNumber			= value;
			
			SelectedNumber				= restrictedNumber;
		}
	}
	
	private int					selectedNumber;
	public int					SelectedNumber
	{
		get
		{
			return selectedNumber;
		}
		
		set
		{
			// A request for the restricted number jumps past it in the direction of travel and
			// bounces back at the ends: with CollectionCount 3 and restriction 2, up from 1 lands
			// on 3 and down from 3 lands on 1.
			if (value == restrictedNumber)
			{
				if (value > selectedNumber)
				{
					selectedNumber			= value + 1 > CollectionCount ? value - 1 : value + 1;
				}
				else if (value < selectedNumber)
				{
					selectedNumber			= value - 1 < 1 ? value + 1 : value - 1;
				}
				else
				{
					// Asking for the restricted number while already on it moves to the next
					// number, wrapping to 1 past CollectionCount; the recursive set raises the
					// event again.
					if (SelectedNumber + 1 > CollectionCount)
					{
						SelectedNumber				= 1;
					}
					else
					{
						SelectedNumber				++;
					}
				}
			}
			else
			{
				selectedNumber			= value;
			}
			
			if (OnSelectedNumberChanged != null)
				OnSelectedNumberChanged();
			
			currentCollectionText.text		= selectedNumber.ToString();
		}
	}
	
	private int						collectionCount;
	public int						CollectionCount
	{
		get
		{
			return collectionCount;
		}
		
		set
		{
			collectionCount				= value;
		}
	}
	
	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled chooser ignores clicks and
		// re-enabling does not add a second handler.
		upButton.OnClick				+= HandleOnUpClick;
		downButton.OnClick				+= HandleOnDownClick;
	}
	
	private void OnDisable()
	{
		upButton.OnClick				-= HandleOnUpClick;
		downButton.OnClick				-= HandleOnDownClick;
	}
		
	private void HandleOnDownClick()
	{
		// The bounds are checked here, so the buttons never request 0 or a number above
		// CollectionCount.
		if (SelectedNumber > 1)
		{
			SelectedNumber				--;
		}
	}
	
	private void HandleOnUpClick()
	{
		if (SelectedNumber < CollectionCount)
		{
			SelectedNumber				++;
		}
	}
}
