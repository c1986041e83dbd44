/*
 * One hero entry in a selection list: its property setters push the name, icon and texts into tk2d
 * display components, and Selected swaps the background sprite. Clicks on the item's button and
 * buy clicks relayed from its buy-button controller are raised again as events that carry this
 * item, so one listener can tell which entry was used. The buy handler is attached in OnEnable and
 * removed in OnDisable, while the click handler is attached once in Awake.
 */
using UnityEngine;

public class HeroSelectionItemController : MonoBehaviour {
    #region Events
    public System.Action<HeroSelectionItemController> OnHeroItemSelected;
    public System.Action<HeroSelectionItemController> OnBuyButtonClicked;
    #endregion
    
    public tk2dTextMesh heroNameText;
    public tk2dSprite heroIconSprite;
    public tk2dTextMesh heroSpecialAbilityText;
    public tk2dTextMesh heroTradeOffText;
    public tk2dSprite heroItemBackground;
    public tk2dUIItem button;
    public HeroSelectionBuyButtonController buyButtonController;
    public string HeroKey = "0";

    private string heroName;
    private string heroIcon;
    private string heroSpecialAbility;
    private string heroTradeOff;
    private bool selected = false;

    public bool Selected
    {
        get { return selected; }
        set
        {
            selected = value;
            string spriteName = null;
            // Every assignment re-applies the sprite, even when the value is unchanged, so the
            // background always matches the flag.
            if (selected)
            {
                spriteName = "heroBoxSelected";
            }
            else
            {
                spriteName = "heroBoxNotSelected";
            }
            heroItemBackground.SetSprite(heroItemBackground.GetSpriteIdByName(spriteName));
        }
    }
    public string HeroName
    {
        get { return heroName; }
        set
        {
            heroName = value;
            heroNameText.text = heroName;
            heroNameText.Commit();
        }
    }

    public string HeroIcon
    {
        get { return heroIcon; }
        set
        {
            heroIcon = value;
            heroIconSprite.SetSprite(heroIconSprite.GetSpriteIdByName(heroIcon));
        }
    }
    
    public string HeroSpecialAbility
    {
        get { return heroSpecialAbility; }
        set
        {
            heroSpecialAbility = value;
            // The stored value keeps its casing and only the display is upper-cased; a null value
            // throws here, as in HeroTradeOff.
            heroSpecialAbilityText.text = heroSpecialAbility.ToUpper();
            heroSpecialAbilityText.Commit();
        }
    }

    public string HeroTradeOff
    {
        get { return heroTradeOff; }
        set
        {
            heroTradeOff = value;
            heroTradeOffText.text = heroTradeOff.ToUpper();
            heroTradeOffText.Commit();
        }
    }

    public void SetUnlocked(bool unlocked)
    {
        buyButtonController.SetUnlocked(unlocked);
        this.GetComponent<Collider>().enabled = unlocked;
    }
    void Awake()
    {
        button.OnClick += OnClicked;
    }

    void OnEnable()
    {
        // Pairing this with the removal in OnDisable means a disabled item relays no buy clicks,
        // and re-enabling it does not attach a second handler.
        buyButtonController.OnBuyButtonClicked += HandleOnBuyButtonClicked;
    }

    void OnDisable()
    {
        buyButtonController.OnBuyButtonClicked -= HandleOnBuyButtonClicked;
    }

    void HandleOnBuyButtonClicked()
    {
        // Checking for null first means a click with no listeners raises nothing instead of
        // throwing.
        if (OnBuyButtonClicked != null)
        {
            OnBuyButtonClicked(this);
        }
    }

    void OnClicked()
    {
        if (OnHeroItemSelected != null)
        {
            OnHeroItemSelected(this);
        }
    }
}
