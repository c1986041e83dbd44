/*
 * Drives the item HUD. A toggle button opens and closes a slider of item buttons. Clicking an item
 * that has charges closes the slider, prepares that item's ability and shows its cooldown overlay.
 * Counts come from the user save data and are refreshed on enable and on EventItemStatusUpdated.
 * When the ability fires, one charge is spent and saved. Start wires every handler, then lays out
 * only the items unlocked at the current stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemHudController : MonoBehaviour {

	public const string EventSliderToggled = "EventSliderToggled";
	public const string EventItemSelected = "EventItemSelected";
	public const string EventItemCanceled = "EventItemCanceled";
	public const string EventItemActivated = "EventItemActivated";

	public ItemHudToggleButtonController toggleButtonController;
	public ItemMainHudController mainHudController;
	public ItemHudItemController[] items;
	public ItemHudLayoutController layoutController;

	public GameController gameController;

	public GameObject cooldownProgress;
	public tk2dSpriteAnimator cooldownProgressAnimator;

	/// <summary>
	/// The armed item. It is set only after a click finds at least one charge, and
	/// CancelCurrentItem clears it.
	/// </summary>
	ItemHudItemController currentSelectedItem;

	private bool isSliderOut;

    public System.Action<bool> OnItemHudSliderOut;

    bool enableCheat;

    /// <summary>
    /// The main HUD sets this when the slider finishes moving. Every set broadcasts and calls
    /// OnItemHudSliderOut, even if the value is unchanged.
    /// </summary>
    public bool IsSliderOut
    {
        get { return isSliderOut; }
        set { 
            isSliderOut = value;

            Messenger<bool>.Broadcast(EventSliderToggled, isSliderOut, MessengerMode.DONT_REQUIRE_LISTENER);

            if (OnItemHudSliderOut != null)
                OnItemHudSliderOut(value);
        }
    }

    /// <summary>
    /// While this is on, activations spend no charge. Turning it on also hides the cooldown
    /// overlay.
    /// </summary>
    public bool EnableCheat
    {
        get{ return enableCheat;}
        set{
            enableCheat = value;

            if(enableCheat)
                cooldownProgress.SetActive(false);
        }
    }

	void Start(){
		gameController = (GameController)GameObject.FindObjectOfType(typeof(GameController));

		foreach(ItemHudItemController item in items){
			item.OnClicked += OnItemClicked;
		}

		// A zero-size collider keeps the closed main HUD from taking input. UpdateUI gives it 77
		// by 350 when the slider opens.
		mainHudController.gameObject.GetComponent<BoxCollider>().size = Vector3.zero;

		toggleButtonController.OnToggle += OnToggleButton;
		toggleButtonController.OnItemCancel += OnItemCancel;

		gameController.itemAbilityHandler.OnItemActivated += OnItemAbilityActivated;

		cooldownProgressAnimator.AnimationCompleted += OnAnimationCompleted;

		UpdateData();

		//layout

		var availableItemKeys = new List<string>();

		// An item is listed once the current stage reaches its unlock stage, e.g. an item with
		// UnlockStage 3 is listed from stage 3 on.
		foreach(var ability in gameController.LevelManager.Config.ItemAbilities){
			if(gameController.LevelManager.CurrentStageId >= ability.UnlockStage)
				availableItemKeys.Add(ability.ItemKey);
		}

		layoutController.availableItemKeys = availableItemKeys;
		layoutController.Layout();
	}

	void OnEnable(){
		// Start sets gameController after the first OnEnable has already run. So this branch
		// covers later enables, re-attaching the handler that OnDisable removed.
		if(gameController != null){
			UpdateData();
			cooldownProgressAnimator.AnimationCompleted += OnAnimationCompleted;
		}

		Messenger.AddListener("EventItemStatusUpdated", UpdateData);
		Messenger.AddListener("EventItemShopClicked", OnFoodAltarClicked);
	}

	void OnDisable(){
		Messenger.RemoveListener("EventItemStatusUpdated", UpdateData);
		Messenger.RemoveListener("EventItemShopClicked", OnFoodAltarClicked);

		cooldownProgressAnimator.AnimationCompleted -= OnAnimationCompleted;
	}

	void OnDestroy(){
		gameController = null;
	}

	//handler
	void OnToggleButton(ItemHudToggleButtonController button){
		UpdateUI(button.IsSelected());
	}

	void OnItemCancel(ItemHudToggleButtonController button){
		CancelCurrentItem();
	}

	void UpdateUI(bool selected){

        if (Singleton<SoundStatus>.Instance.SfxOn)
            GetComponent<AudioSource>().Play();
		
		if(selected){
			mainHudController.MoveUp();
			mainHudController.gameObject.GetComponent<BoxCollider>().size = new Vector3(77, 350, 1);
		}else{
			mainHudController.MoveDown();
			mainHudController.gameObject.GetComponent<BoxCollider>().size = Vector3.zero;
		}
	}

	/// <summary>
	/// Clicks on the item that is already selected are ignored. The previous item is always
	/// canceled first. With no save entry or zero charges the method stops there, so nothing is
	/// armed. Otherwise the item is armed and the slider slides down.
	/// </summary>
	void OnItemClicked(ItemHudItemController item){
		if(!item.Selected){
			toggleButtonController.SetItemSelected(true, item);

			CancelCurrentItem();

			item.Selected = true;

			//update item count
			var itemStatus = gameController.UserSaveData.GetItemAbilityStatus(item.itemKey);
			if(itemStatus != null){
				toggleButtonController.SetItemCount(itemStatus.Count);

				if(itemStatus.Count < 1)
					return;
			}else{
				return;
			}

			currentSelectedItem = item;
			gameController.itemAbilityHandler.Prepare(item.itemKey);

			ShowCooldownProgress(item.itemKey);

			UpdateUI(false);

			Messenger<string>.Broadcast(EventItemSelected, item.itemKey, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	void CancelCurrentItem(){
		if(currentSelectedItem != null){
			cooldownProgressAnimator.Stop();
			cooldownProgress.SetActive(false);


			currentSelectedItem.Selected = false;
			gameController.itemAbilityHandler.Cancel(currentSelectedItem.itemKey);
			currentSelectedItem = null;

			Messenger.Broadcast(EventItemCanceled, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	/// <summary>
	/// Runs on EventItemShopClicked. An armed item is disarmed and the toggle is reset; count 0
	/// makes the toggle flip back without raising OnToggle.
	/// </summary>
	void OnFoodAltarClicked(){
		if(currentSelectedItem != null){
			toggleButtonController.SetItemSelected(false);
			CancelCurrentItem();
		}
	}

	/// <summary>
	/// Each item is marked available only when its saved count is above zero. An armed item whose
	/// count fell to zero is disarmed. The toggle counter of an item that is still armed is
	/// refreshed last.
	/// </summary>
	void UpdateData(){
		foreach(var item in items){
			var itemStatus = gameController.UserSaveData.GetItemAbilityStatus(item.itemKey);
			if(itemStatus != null){
				item.ItemCount = itemStatus.count;
				if(item.ItemCount > 0){
					item.Available = true;
				}else{
					item.Available = false;

					//cancel trigger
					if(currentSelectedItem != null && 
						currentSelectedItem.itemKey.Equals(item.itemKey))
					{
						toggleButtonController.SetItemSelected(false, item, itemStatus.count);
						CancelCurrentItem();
					}
				}
			}else{
				item.ItemCount = 0;
				item.Available = false;
			}
		}

		//get item count of item selected 
		if(currentSelectedItem != null){
			var itemStatus = gameController.UserSaveData.GetItemAbilityStatus(currentSelectedItem.itemKey);
			toggleButtonController.SetItemCount(itemStatus.count);
		}
	}

	public void Hide(){
		toggleButtonController.gameObject.HideRecursively(true);
	}

	public void Show(){
		toggleButtonController.gameObject.ShowRecursively(true);
	}


	#region item ability things

	/// <summary>
	/// The overlay is shown only for items in the cooldown dictionary. The clip runs at
	/// 100/cooldown fps and starts at the used share of 100. For example, cooldown 20 and counter 5
	/// give 5 fps and frame 100 - 25 = 75, so each counter unit left spans changeRate frames.
	/// </summary>
	void ShowCooldownProgress(string itemKey){
		if(gameController.itemAbilityHandler.itemCooldownDictionary.ContainsKey(itemKey)){
			cooldownProgress.SetActive(true);

			var level = gameController.itemAbilityHandler.user.GetItemAbilityStatus(itemKey).level;
			var cooldown = gameController.itemAbilityHandler.config.GetAbilityUpgrade(itemKey, level).Cooldown;
			var cdCounter = gameController.itemAbilityHandler.itemCooldownDictionary[itemKey];

			float changeRate = 100.0f / cooldown;
			int cdPercentUsed = 100 - (int)(cdCounter * changeRate);

			cooldownProgressAnimator.Stop();
			cooldownProgressAnimator.PlayFromFrame(cooldownProgressAnimator.GetClipByName("OverlayCD"), cdPercentUsed);	
			cooldownProgressAnimator.ClipFps = changeRate;
			
		}
	}

	void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip){
		cooldownProgress.SetActive(false);
	}

	/// <summary>
	/// Called when the handler fires an ability. It broadcasts EventItemActivated, spends and saves
	/// one charge, and updates the toggle counter. It does nothing in cheat mode, without a save
	/// entry, or at zero charges.
	/// </summary>
	void OnItemAbilityActivated(string itemKey){
		if(enableCheat)
			return;

		var itemStatus = gameController.UserSaveData.GetItemAbilityStatus(itemKey);
		if(itemStatus != null){

			if(itemStatus.Count < 1) //something wrong
				return;

			Messenger<string>.Broadcast(EventItemActivated, itemKey, MessengerMode.DONT_REQUIRE_LISTENER);

			itemStatus.Count--;

			//update user data
			gameController.UserSaveData.UpdateItemAbilityStatus(itemStatus);
			gameController.UserSaveData.Save();

			toggleButtonController.SetItemCount(itemStatus.Count);

			if(itemStatus.Count > 0 && 
				gameController.itemAbilityHandler.itemCooldownDictionary.ContainsKey(itemKey))
			{
				//cooldown will remain active in latter (push to cooldown dictionary) 
				//need to unselected once effect is triggered and user data is updated
				toggleButtonController.SetItemSelected(false);
				CancelCurrentItem();
			}
		}
	}
	#endregion


}
