/*
 * One item button in the HUD. It shows its remaining count as an "x{n}" label and swaps its icon
 * between the available and not-available sprites. A click reaches OnClicked only when the item is
 * available and ItemEnabled is on.
 */
using UnityEngine;

public class ItemHudItemController : MonoBehaviour {

	public delegate void ItemHudItemeDelegate(ItemHudItemController item);

	public tk2dSprite icon;
	public tk2dTextMesh text;
	public tk2dUIItem button;

	public string itemKey = string.Empty;
	public string spriteName = string.Empty;

	public string availableSuffix = "_available";
	public string notAvailableSuffix = "_not_available";

	public ItemHudItemeDelegate OnClicked;

	int itemCount = 0;
	bool selected = false;
	bool available = false;
	/// <summary>
	/// This starts false, so OnClickButton ignores every click until ItemEnabled is set true.
	/// </summary>
	bool itemEnabled = false;

    public bool ItemEnabled
    {
        get { return itemEnabled; }
        set { 
            itemEnabled = value;

            //enable/disable boxcollider
            gameObject.GetComponent<BoxCollider>().enabled = itemEnabled;
        }
    }

    /// <summary>
    /// Negative values clamp to 0, and a count of 0 clears the label instead of showing x0.
    /// </summary>
    public int ItemCount{
		get{ return itemCount;}
		set{ 
			itemCount = value;
			if(itemCount < 0)
				itemCount = 0;
			UpdateUI();
		}
	}

	public bool Selected{
		get{ return selected;}
		set{ 
			selected = value;
		}
	}

	/// <summary>
	/// The sprite name is spriteName plus a suffix, e.g. "icon" becomes "icon_available" with the
	/// default suffix.
	/// </summary>
	public bool Available{
		get{ return available;}
		set{ 
			available = value;
			icon.spriteId = icon.GetSpriteIdByName(string.Format("{0}{1}", spriteName, available ? availableSuffix : notAvailableSuffix));
		}
	}

	void Start(){
		UpdateUI();

		button.OnClick += OnClickButton;
	}

	void OnClickButton(){
		if(!available || !itemEnabled)
			return;

		if(OnClicked != null)
			OnClicked(this);
	}

	void Update(){

	}

	void UpdateUI(){
		if(itemCount > 0){
			text.text = string.Format("x{0}", itemCount);
		}else{
			text.text = string.Empty;
		}

		text.Commit();
	}
	
}
