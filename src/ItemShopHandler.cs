/*
 * Runs the in-game item shop entry points: the shop button, an optional sale button, and Messenger
 * events that show or hide them. Clicking either button opens a single shop instance that is
 * created on first use and reused after that. Each time it opens, it is filled with UI models
 * built from config abilities and the user's save data. A PlayerPrefs flag records that the shop
 * was opened, and the sale button then stays hidden. Awake must locate the GameController before
 * the shop is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ItemShopHandler : MonoBehaviour {
	public ItemShopController itemShopPrefab;
	public tk2dUIItem itemShopButton;
	public tk2dUIItem itemShopSaleButton;
	private bool enableSaleButton;

	/// <summary>
	/// Either button click writes 1 under this PlayerPrefs key, which then keeps the sale sign
	/// hidden in later sessions.
	/// </summary>
	private string isitemShopSaleButtonClickedKey = "isitemShopSaleButtonClickedKey";
	private ItemShopController itemShopInstance;
	private GameController gameController;
	private void Awake(){
		// The sale button starts visible only if the showSaleSign feature is enabled and the saved
		// click flag is not 1.
		itemShopSaleButton.gameObject.SetActive(Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.EnableFeatures.IsEnabled("showSaleSign"));
		if(PlayerPrefs.HasKey(isitemShopSaleButtonClickedKey) && PlayerPrefs.GetInt(isitemShopSaleButtonClickedKey)==1){
			itemShopSaleButton.gameObject.SetActive(false);
		}

		// ShowItemShop and ShopData both read gameController, so this lookup has to succeed before
		// the shop opens.
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
	}

	private void OnEnable(){
		itemShopButton.OnClick+=OnItemShopButtonClick;
		itemShopSaleButton.OnClick += OnItemShopSaleButtonClick;
		Messenger.AddListener("EventStageComplete", OnStageComplete);
		Messenger.AddListener("EventEnableItemShop", OnEnableItemShop);
		Messenger.AddListener("EventDisableItemShop", OnDisableItemShop);
	}

	private void OnDisable(){
		itemShopButton.OnClick-=OnItemShopButtonClick;
		itemShopSaleButton.OnClick -= OnItemShopSaleButtonClick;
		Messenger.RemoveListener("EventStageComplete", OnStageComplete);
		Messenger.RemoveListener("EventEnableItemShop", OnEnableItemShop);
		Messenger.RemoveListener("EventDisableItemShop", OnDisableItemShop);		
	}

	/// <summary>
	/// The stored enable value also decides later OnEnableItemShop calls. forceShow shows the
	/// button even after a saved click, and without it the button appears only if the key was never
	/// written.
	/// </summary>
	public void EnableSaleButton(bool enable, bool forceShow = false){
		enableSaleButton = enable;
		if(enableSaleButton){
			if(forceShow){
				itemShopSaleButton.gameObject.SetActive(true);
			}else if(!PlayerPrefs.HasKey(isitemShopSaleButtonClickedKey)){
				itemShopSaleButton.gameObject.SetActive(true);
			}
		}else{
			itemShopSaleButton.gameObject.SetActive(false);	
		}
	}

	private void OnItemShopButtonClick(){
		itemShopSaleButton.gameObject.SetActive(false);
		PlayerPrefs.SetInt(isitemShopSaleButtonClickedKey, 1);
		ShowItemShop();
	}

	private void OnItemShopSaleButtonClick(){
		itemShopSaleButton.gameObject.SetActive(false);
		PlayerPrefs.SetInt(isitemShopSaleButtonClickedKey, 1);
		ShowItemShop ();
	}

	private void ShowItemShop(){
		// The Unity object test is true when the instance is null or destroyed. Callbacks and data
		// sources are wired only on creation, and later opens just reactivate the instance.
		if(!itemShopInstance){
			itemShopInstance = (ItemShopController) Instantiate(itemShopPrefab);
			itemShopInstance.enablePause = true;
			itemShopInstance.ItemShopOpened = OnItemShopOpened;
			itemShopInstance.ItemShopClosed = OnItemShopClosed;
			itemShopInstance.storeManager = gameController.StoreManager;
			itemShopInstance.user = gameController.UserSaveData;
			itemShopInstance.GetData = ShopData;
		}else{
			itemShopInstance.gameObject.SetActive(true);
		}
	
		// Items are rebuilt on every open, so counts and prices reflect the current save data.
		itemShopInstance.Items = ShopData();
		Messenger.Broadcast("EventItemShopClicked", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnItemShopOpened(){
		Messenger.Broadcast("EventItemShopOpened", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Closing deactivates the shop instead of destroying it, so the next open takes the
	/// reactivation path.
	/// </summary>
	private void OnItemShopClosed(){
		itemShopInstance.gameObject.SetActive(false);
		Messenger.Broadcast("EventItemShopClosed", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private ItemShopItemUIModel[] ShopData(){
		List<ItemAbility> ItemAbilities = gameController.CurrentConfigData.ItemAbilities.ToList();
		// Disabled abilities are removed first, so the array size and indexes match only the
		// enabled ones.
		ItemAbilities.RemoveAll(item => item.Enabled==0);
		ItemShopItemUIModel[] data = new ItemShopItemUIModel[ItemAbilities.Count];
		List<ItemAbilityStatus> userItemAbilities = gameController.UserSaveData.ItemAbilities;

		for(int i=0; i<ItemAbilities.Count;i++){
			ItemAbility ability = ItemAbilities[i];

			//get current level of ability from user status purchase level
			int amount = 0;
			// Without a matching save status the item shows amount 0 at level 1. A status with
			// count 3 and level 2 shows 3 owned, with cost and quantity from the level 2 upgrade.
			int level = 1; //first upgrade

			IEnumerable<ItemAbilityStatus> statuses = userItemAbilities.Where(status=>status.itemKey.Equals(ability.ItemKey));
			if(statuses.Count() > 0){
				ItemAbilityStatus state = statuses.First();
				amount = state.count;
				level = state.level;
			}
			// Cost and quantity come from the upgrade entry for the user's current level of this
			// ability.
			ItemAbilityUpgrade currentUpgrade = gameController.CurrentConfigData.GetAbilityUpgrade(ability.ItemKey, level);
			ItemShopItemUIModel NewItem = new ItemShopItemUIModel(ability.ItemKey, ability.Name, ability.Description, currentUpgrade.Cost, amount, currentUpgrade.Quantity, ability.UnlockStage);
			data[i] = NewItem;
		}

		return data;
	}

	private void OnStageComplete(){
		// Only the button component is disabled; its GameObject stays active.
		itemShopButton.enabled = false;
	}

	/// <summary>
	/// The shop button is always shown again, and the sale button only if EnableSaleButton last
	/// passed true and no click was ever saved.
	/// </summary>
	private void OnEnableItemShop(){
		itemShopButton.gameObject.SetActive(true);
		if(!enableSaleButton){
			return;
		}

		if(!PlayerPrefs.HasKey(isitemShopSaleButtonClickedKey)){
			itemShopSaleButton.gameObject.SetActive(true);
		}
	}
	private void OnDisableItemShop(){
		itemShopButton.gameObject.SetActive(false);
		itemShopSaleButton.gameObject.SetActive(false);
	}
}
