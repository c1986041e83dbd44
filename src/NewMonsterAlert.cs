/*
 * Shows a clickable alert icon for a newly met monster. Awake caches the icon sprite, hooks up the
 * button and broadcasts the instance. Start may play a sound when sound effects are on. A click
 * broadcasts a clicked event and then, unless spawnDescriptionPopupOnClick is false, passes the
 * data to OnClickIcon and destroys the alert. While enabled, the alert disables its button during
 * tutorial pauses and hides iconButton while the item HUD slider is out.
 */
using UnityEngine;

public class NewMonsterAlert : MonoBehaviour
{
    public delegate void NewMonsterPopupIconDelegate(NewMonsterData data);
    
    public const string EVENT_NEW_MONSTER_ALERT_SPAWN = "savethecave.event.newmonsteralert.spawn";
    public const string EVENT_NEW_MONSTER_ALERT_BUTTON_CLICKED = "savethecave.event.newmonsteralert.button.clicked";
    public GameObject iconSpriteHolder;
    public tk2dUIItem button;
    
    public NewMonsterPopupIconDelegate OnClickIcon;
    
    private NewMonsterData monsterData;
    private ItemHudController itemHudController;

    private tk2dSprite iconSprite;
    public GameObject iconButton;

    private bool clickable = true;

    public bool spawnDescriptionPopupOnClick = true;
    public bool playSound = true;

    public NewMonsterData MonsterData
    {
        get
        {
            return monsterData;
        }
        set
        {
            monsterData = value;
            if (monsterData != null)
            {
                // Relies on iconSprite cached in Awake. Assigning null keeps the current icon.
                iconSprite.spriteId = iconSprite.GetSpriteIdByName(monsterData.alertIcon);
            }
        }
    }

    public bool Clickable
    {
        get
        {
            return clickable;
        }
        set
        {
            clickable = value;
            // The tutorial pause and resume handlers also write button.enabled without updating
            // clickable, so whichever write comes last decides.
            button.enabled = clickable;
        }
    }

    void OnEnable()
    {
        // Delegates made from the same method on the same instance compare equal, which lets the
        // new Callback passed in OnDisable match this one.
        Messenger.AddListener("EventTutorialGamePause", new Callback(OnTutorialGamePause));
        Messenger.AddListener("EventTutorialGameResume", new Callback(OnTutorialGameResume));

        // Looked up on each enable. With no ItemHudController in the scene, the icon button is
        // never hidden by the slider.
        itemHudController = FindObjectOfType<ItemHudController>();
        if(itemHudController != null)
        {
            itemHudController.OnItemHudSliderOut += OnItemHudSliderOut;
        }
    }

    void OnDisable()
    {
        Messenger.RemoveListener("EventTutorialGamePause", new Callback(OnTutorialGamePause));
        Messenger.RemoveListener("EventTutorialGameResume", new Callback(OnTutorialGameResume));

        if (itemHudController != null)
        {
            itemHudController.OnItemHudSliderOut -= OnItemHudSliderOut;
        }
        itemHudController = null;
    }

    void OnItemHudSliderOut(bool value)
    {
        if (itemHudController != null)
        {
            // A value of true (slider out) hides the icon button, and false shows it again.
            iconButton.SetActive(!value);
        }
    }

    void Awake()
    {
        iconSprite = iconSpriteHolder.GetComponent<tk2dSprite>();
        button.OnClick += IconButtonClicked;

        // Awake runs inside Instantiate, so listeners receive the alert before its creator can set
        // MonsterData or OnClickIcon.
        Messenger<NewMonsterAlert>.Broadcast(EVENT_NEW_MONSTER_ALERT_SPAWN, this, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void Start()
    {
        if (playSound)
        {
            PlaySound();
        }
    }

    public void PlaySound()
    {
        if (Singleton<SoundStatus>.Instance.SfxOn)
        {
            AudioSource audio = base.gameObject.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.GetComponent<AudioSource>().Play();
            }
        }
    }

    private void IconButtonClicked()
    {
        Messenger<NewMonsterAlert>.Broadcast(EVENT_NEW_MONSTER_ALERT_BUTTON_CLICKED, this, MessengerMode.DONT_REQUIRE_LISTENER);

        // With the flag off, the click is still broadcast, but no callback runs and the alert
        // stays.
        if (spawnDescriptionPopupOnClick == false)
            return;

        if (OnClickIcon != null)
        {
            OnClickIcon(monsterData);
        }

        if (base.gameObject != null)
        {
            Destroy(base.gameObject);
        }
    }

    private void OnTutorialGamePause()
    {
        button.enabled = false;
    }

    private void OnTutorialGameResume()
    {
        button.enabled = true;
    }
}
