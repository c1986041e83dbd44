/*
 * Prompts the player to tap the fireball in the shop. Start finds the shop button whose model key
 * is "fireball" and places the step 130 units right of and 100 below it; if no button matches, the
 * offset is applied from the origin. It then moves the textbox one unit lower in z and raises it.
 * Load sets the HUD to z -6. Any item selection lowers the textbox and advances.
 */
using UnityEngine;

public class TutorialSelectFireball : TutorialStepBase 
{
	public TutorialTextboxController textBoxController;
	
	void Start()
	{
		Vector3 vPosition = Vector3.zero;
		ItemShopButtonController[] isbcs = FindObjectsOfType(typeof(ItemShopButtonController)) as ItemShopButtonController[];
		foreach( ItemShopButtonController item in isbcs)
		{
			if (item.Model.key.Equals("fireball"))
			{
				vPosition = item.transform.position;
				break;
			}
		}
		
		vPosition.x += 130.0f;
		vPosition.y -= 100.0f;
		
		transform.position = vPosition;
		
		textBoxController.OnAnimationUpComplete = OnHandleUpAnimationComplete;
		textBoxController.OnAnimationDownComplete = OnHandleDownAnimationComplete;
		textBoxController.ChangeText("TAP");
		
		Vector3 vTextBoxController = textBoxController.transform.position;
		vTextBoxController.z -= 1;
		textBoxController.transform.position = vTextBoxController;
		
		Play ();
	}
	
	void OnEnable()
	{
		this.gameObject.AddGlobalEventListener<ItemShopButtonController>("ItemShopButtonController.ItemSelected", OnItemSelected);
	}
	
	void OnDisable()
	{
		this.gameObject.RemoveGlobalEventListener<ItemShopButtonController>("ItemShopButtonController.ItemSelected", OnItemSelected);
	}

	public override void Load ()
	{
		base.Load ();
		
		GameObject hud = GameObject.Find("WaveAndCurrencyHUD");
		Vector3 vHud = hud.transform.position;
		vHud.z = -6.0f;
		hud.transform.position = vHud;
	}
	
	public override void Play()
	{
		base.Play ();
		
		textBoxController.ignoreTimeScale = true;
		textBoxController.MoveUp();
	}
	
	public override void Stop ()
	{
		base.Stop ();
	}
	
	void OnHandleUpAnimationComplete()
	{

	}
	
	void OnHandleDownAnimationComplete()
	{

	}
	
	/// <summary>
	/// Any selected item advances the step, not only the fireball.
	/// </summary>
	void OnItemSelected(ItemShopButtonController button)
	{
		textBoxController.MoveDown();
		
		AdvanceProgress();
	}
}
