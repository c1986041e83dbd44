/*
 * Runs the button that opens and closes the item slider and, once an item is armed, shows that
 * item's icon and count in its place. A plain click flips the open state and raises OnToggle. A
 * click while the item panel shows flips the state silently, hides the panel and raises
 * OnItemCancel. Opening the item shop or selecting a god ability can simulate that click.
 */
using UnityEngine;

public class ItemHudToggleButtonController : MonoBehaviour {

	public delegate void ItemHudToggleButtonControllerDelegate(ItemHudToggleButtonController source);
	public event ItemHudToggleButtonControllerDelegate OnToggle;

	public event ItemHudToggleButtonControllerDelegate OnItemCancel;

	public tk2dUIItem button;
	public tk2dUIItemDelay buttonDelay;

	public GameObject onGameObject;
	public GameObject offGameObject;
	public GameObject itemSelectedGameObject;

	public float buttonDelayValue = 0.25f;

	/// <summary>
	/// selected is the slider's open state. itemSelected mirrors whether the armed-item panel is
	/// shown.
	/// </summary>
	bool selected = false;
	bool itemSelected = false;

	
	/// <summary>
	/// When an item is given, the panel icon is set to its "_available" sprite. Selecting hides
	/// both the open and closed graphics. Deselecting with count 0 flips the open state without
	/// raising OnToggle, while a nonzero count leaves the graphics as they are.
	/// </summary>
	public void SetItemSelected(bool itemSelected, ItemHudItemController item = null, int count = 0){
		if(item != null){
			var controller = itemSelectedGameObject.GetComponent<ItemSelectedUIController>();

			var itemSprite = controller.itemSprite;
			itemSprite.spriteId = itemSprite.GetSpriteIdByName(string.Format("{0}{1}", item.spriteName, "_available"));
		}

		ItemSelected = itemSelected;

		if(itemSelected){
			onGameObject.SetActive(false);
			offGameObject.SetActive(false);
		}else if(!itemSelected && count == 0){
			Toggle(false);
		}
	}

    public void SetItemCount(int count)
    {
        var textMesh = itemSelectedGameObject.GetComponent<ItemSelectedUIController>().itemCounterText;
        textMesh.text = "x" + count;
        textMesh.Commit();
    }

    /// <summary>
    /// Selecting sets the click delay to zero so the next click responds at once; OnClickButton
    /// restores the delay.
    /// </summary>
    public bool ItemSelected
    {
		get{ return itemSelected;}
		set{
			itemSelected = value;
			itemSelectedGameObject.SetActive(itemSelected);

			if(value)
				buttonDelay.delay = 0;
		}
	}

	void OnEnable(){
		Messenger.AddListener("ItemShopOpened", OnFoodAltarClicked);
		Messenger<string>.AddListener("EventGodAbilitySelected", OnGodAbilitySelected);
	}

	void OnDisable(){
		Messenger.RemoveListener("ItemShopOpened", OnFoodAltarClicked);
		Messenger<string>.RemoveListener("EventGodAbilitySelected", OnGodAbilitySelected);
	}

	void OnFoodAltarClicked(){
		if(itemSelectedGameObject.activeInHierarchy){
			OnClickButton();
		}
	}
	
	void Awake(){
        ItemSelected = false;
		itemSelectedGameObject.SetActive(false);

		onGameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		button.OnClick += OnClickButton;
	}

	void Toggle(bool sendMessage = true){
		selected = !selected;

		onGameObject.SetActive(selected);
		offGameObject.SetActive(!selected);

		if(OnToggle != null && sendMessage)
			OnToggle(this);
	}
	
	/// <summary>
	/// OnToggle is sent only when no item panel is shown. This keeps a cancel click from opening or
	/// closing the slider through ItemHudController.
	/// </summary>
	void OnClickButton(){
		if(buttonDelay.delay == 0)
			buttonDelay.delay = buttonDelayValue;

		Toggle(!itemSelectedGameObject.activeInHierarchy);

		//item cancel trigger
		if(itemSelectedGameObject.activeInHierarchy){
			ItemSelected = false;

			if(OnItemCancel != null)
				OnItemCancel(this);
		}
	}

	public bool IsSelected(){
		return selected;
	}

	void OnGodAbilitySelected(string godAbilityKey){
		if(selected){
			OnClickButton();
		}
	}

}
