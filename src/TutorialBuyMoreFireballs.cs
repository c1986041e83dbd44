/*
 * Drives a tutorial step shown while the item shop is open. Start wires the textbox callbacks,
 * turns the shop's buy button back on and raises the "Get 5 more fireballs!" prompt. Load turns
 * that button off and places the step next to it. Buying or selecting an item lowers the textbox,
 * and closing the shop sets shopClosed and lowers the textbox if it is still up. The step advances
 * only after both the shop has closed and the textbox has finished moving down, and whichever of
 * the two happens last triggers the advance.
 */
using UnityEngine;

public class TutorialBuyMoreFireballs : TutorialStepBase 
{
	public GameObject textbox;
	
	private TutorialTextboxController textBoxController;
	
	/// <summary>
	/// Both flags must be true before the step advances; the shop-close handler and the
	/// textbox-down handler each set one, in either order, and each checks the other.
	/// </summary>
	private bool shopClosed;
	private bool textBoxDown;
	
	void Awake()
	{
	}
	
	void Start()
	{	
		textBoxController = textbox.GetComponent<TutorialTextboxController>();
		textBoxController.ignoreTimeScale = true;
	
		textBoxController.OnAnimationUpComplete = HandleAnimationUpComplete;
		textBoxController.OnAnimationDownComplete = HandleAnimationDownComplete;
		textBoxController.ChangeText("Get 5 more fireballs!");

		ItemShopPreviewController isbpc = FindObjectOfType(typeof(ItemShopPreviewController)) as ItemShopPreviewController;
		isbpc.buyButton.enabled = true;
		
		Play ();
	}
	
	void OnEnable()
	{
		Messenger.AddListener("EventItemBought", OnItemBought);
		Messenger.AddListener("EventItemShopClosed", OnItemShopClosed);
		this.gameObject.AddGlobalEventListener<ItemShopButtonController>("ItemShopButtonController.ItemSelected", OnItemSelected);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("EventItemBought", OnItemBought);
		Messenger.RemoveListener("EventItemShopClosed", OnItemShopClosed);
		this.gameObject.RemoveGlobalEventListener<ItemShopButtonController>("ItemShopButtonController.ItemSelected", OnItemSelected);
	}

	public override void Load ()
	{		
		ItemShopPreviewController isbpc = FindObjectOfType(typeof(ItemShopPreviewController)) as ItemShopPreviewController;
		Vector3 vBuy = isbpc.buyButton.transform.position;
		isbpc.buyButton.enabled = false;
		
		// Places the step 70 units right of and 80 below the buy button; a button at (100, 200)
		// puts the step at (170, 120).
		vBuy.x += 70f;
		vBuy.y -= 80f;
		
		transform.position = vBuy;
		
		ItemShopCloseButtonController iscbc = FindObjectOfType(typeof(ItemShopCloseButtonController)) as ItemShopCloseButtonController;
		iscbc.button.enabled = true;		
		
		base.Load ();
	}
	
	public override void Play()
	{
		textBoxController.MoveUp();
		
		base.Play ();
	}
	
	public override void Stop ()
	{
		base.Stop ();
	}
	
	void HandleAnimationUpComplete()
	{
	}
	
	void HandleAnimationDownComplete()
	{
		textBoxDown = true;
		
		if (shopClosed == true)
		{
			// The shop closed first, so this handler finishes the step and gives back the
			// god-ability buttons and cave slots.
			tutorialObjectsHandler.ToggleGodAbilityButtonState(true);
			tutorialObjectsHandler.EnableCaveSlots(true);
			
			AdvanceProgress();
		}
	}
	
	void OnItemBought()
	{
		textBoxController.MoveDown();
	}
	
	void OnItemSelected(ItemShopButtonController isbc)
	{
		textBoxController.MoveDown();
	}
	
	void OnItemShopClosed()
	{
		GameObject hud = GameObject.Find("WaveAndCurrencyHUD");
		Vector3 vHud = hud.transform.position;
		// Moves the HUD to z -2 once the shop is closed; TutorialSelectFireball.Load had set it to
		// -6.
		vHud.z = -2.0f;
		hud.transform.position = vHud;
		
		shopClosed = true;
		
		// If the textbox is already down, the step advances here; otherwise lowering it makes
		// HandleAnimationDownComplete advance, because shopClosed is now set.
		if (textBoxDown)
		{
			tutorialObjectsHandler.ToggleGodAbilityButtonState(true);
			tutorialObjectsHandler.EnableCaveSlots(true);
			
			AdvanceProgress();
		}
		else
		{
			textBoxController.MoveDown();
		}
	}
}
