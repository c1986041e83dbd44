/*
 * A tutorial step that points out the bone barricade item in the item shop with a "NEW" text box.
 * It ends as soon as the player selects an item, buys one, lacks funds for one, or closes the
 * shop. Load skips the step when BoneBarricadeIntroDone is saved. Otherwise it places the step
 * beside that item's view. The text box raises itself in Start and ignores time scale.
 */
using UnityEngine;

public class TutorialIntroduceNewItem : TutorialStepBase 
{
	public TutorialTextboxController textBoxController;
	
	private void Start()
	{
		textBoxController.OnAnimationUpComplete = HandleUpAnimationComplete;
		textBoxController.OnAnimationDownComplete = HandleDownAnimationComplete;
		textBoxController.ignoreTimeScale = true;
		textBoxController.ChangeText("NEW");
		Play();
	}

	private void OnEnable()
	{
        Messenger.AddListener("EventItemShopClosed", OnItemShopClosed);
        Messenger.AddListener("EventItemBought", OnItemBought);
        // The insufficient-funds event goes to the same handler, so a failed purchase also ends
        // the step.
        Messenger.AddListener("EventItemInsufficientFunds", OnItemBought);
        gameObject.AddGlobalEventListener<ItemShopButtonController>("ItemShopButtonController.ItemSelected", OnItemSelected);
	}
	
	private void OnDisable()
	{
        Messenger.RemoveListener("EventItemShopClosed", OnItemShopClosed);
        Messenger.RemoveListener("EventItemBought", OnItemBought);
        Messenger.RemoveListener("EventItemInsufficientFunds", OnItemBought);
        // The removals mirror OnEnable, so the listeners exist only while the step is enabled.
        gameObject.RemoveGlobalEventListener<ItemShopButtonController>("ItemShopButtonController.ItemSelected", OnItemSelected);
	}

	public override void Load()
	{
		base.Load();
	    if (PlayerPrefs.HasKey("BoneBarricadeIntroDone"))
	    {
	        AdvanceProgress();
	        return;
	    }
	    if (!PlayerPrefs.HasKey("BoneBarricadeIntroDone"))
	    {
	        // The flag is saved on load, before the player does anything, so the hint appears at
	        // most once even if the scene is left early.
	        PlayerPrefs.SetInt("BoneBarricadeIntroDone", 1);
	        PlayerPrefs.Save();
	    }

	    var itemsController = FindObjectOfType(typeof(ItemShopItemsController)) as ItemShopItemsController;
	    foreach (ItemShopItem item in itemsController.itemViews)
	    {
	        // Only the first view whose key is "boneBarricade" is used. If none matches, the step
	        // keeps its current position.
	        if (item.key.Equals("boneBarricade"))
	        {
	            Vector3 position = item.itemView.transform.position;
	            // Shifts the step 110 right and 100 down from the item view.
	            position.x += 110;
	            position.y -= 100;
	            transform.position = position;
	            break;
	        }
	    }
    }
    	
	public override void Play()
	{
		base.Play();
		
		textBoxController.MoveUp();
	}
	
	public override void Stop()
	{
		base.Stop();
		// Time scale is ignored again before MoveDown.
		textBoxController.ignoreTimeScale = true;
		textBoxController.MoveDown();
		AdvanceProgress();
	}
	
	#region Event Handlers
	private void HandleUpAnimationComplete()
	{
	}
	
	private void HandleDownAnimationComplete()
	{
    }

	private void OnItemSelected(ItemShopButtonController item)
    {
        Stop();
	}

	private void OnItemShopClosed()
    {
		Stop();
	}

	private void OnItemBought()
    {
		Stop();
    }
    #endregion

}
