/*
 * Edits a decimal z-order in steps of 0.1 with hold-to-repeat buttons, shows the value and reports
 * each step's delta, not the new total, through OnZOrderChange. Pressing applies one step at once;
 * InvokeRepeating repeats it after 1 second and then every 0.5 seconds until release cancels it by
 * method name.
 */
using System;

using UnityEngine;

public class ZOrderEditorController : MonoBehaviour
{
	public tk2dUIItem					increaseZButton;
	public tk2dUIItem					decreaseZButton;
	public tk2dUIItem					doneButton;
	public tk2dTextMesh					ZText;
	
	public Action<decimal>				OnZOrderChange;
	public Action						OnClose;
	
	/// <summary>
	/// Decimal keeps the 0.1 steps exact, so ten steps give exactly 1.0.
	/// </summary>
	private decimal						zOrder								= 0;
	
	public decimal							ZOrder
	{
		get
		{
			return zOrder;
		}
		
		set
		{			
			zOrder							= value;
			
			ZText.text						= zOrder.ToString();
			ZText.Commit();
		}
	}
	
	private void Start()
	{		
		increaseZButton.OnDown				+= OnIncreaseZButtonDown;
		increaseZButton.OnUp				+= OnIncreaseZButtonUp;
		decreaseZButton.OnDown				+= OnDecreaseZButtonDown;
		decreaseZButton.OnUp				+= OnDecreaseZButtonUp;
		doneButton.OnClick					+= OnDoneButtonClick;
		
		// Runs the setter once so ZText shows the starting value.
		ZOrder								= zOrder;
		
		Time.timeScale						= 1.0f;
	}
	
	
	private void OnIncreaseZButtonDown()
	{
		IncreaseZ();
		InvokeRepeating("IncreaseZ", 1.0f, 0.5f); 
	}
	
	private void OnIncreaseZButtonUp()
	{
		CancelInvoke("IncreaseZ");
	}
	
	private void OnDecreaseZButtonDown()
	{
		DecreaseZ();
		InvokeRepeating("DecreaseZ", 1.0f, 0.5f); 
	}
	
	private void OnDecreaseZButtonUp()
	{
		CancelInvoke("DecreaseZ");
	}
	
	private void OnDoneButtonClick()
	{
		if (OnClose != null)
			OnClose();
	}
	
	private void IncreaseZ()
	{
		UpdateChanges(0.1m);
	}
	
	private void DecreaseZ()
	{
		UpdateChanges(-0.1m);
	}
	
	private void UpdateChanges(decimal value)
	{
		ZOrder							+= value;
				
		if (OnZOrderChange != null)
			OnZOrderChange(value);
	}
}
