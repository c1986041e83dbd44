/*
 * Announces a newly available cave in a popup. The caller fills it through UpdatePopUp with a
 * PopUpData of texts and tk2d sprite ids. Start plays the open animation and pauses the game, and
 * the button starts the close animation. At the close end the game resumes and the popup passes
 * itself to OnPopUpClosed; it does not destroy its own object.
 */
using System;
using UnityEngine;

public class TutorialNewCaveAvailablePopup : MonoBehaviour
{
    /// <summary>
    /// Plain value type that is copied when passed to UpdatePopUp; the sprite fields are numeric
    /// ids, not sprite names.
    /// </summary>
    public struct PopUpData
    {
        public string Title;
        public string Header;
        public string Description;

        public int CaveSpriteID;
        public int CavemanSpriteID;
        public int MonsterSpriteID;
    }

    public tk2dUIItem buttonController;

    public tk2dTextMesh TitleText;
    public tk2dTextMesh HeaderText;
    public tk2dTextMesh DescriptionText;

    public tk2dSprite CaveSprite;
    public tk2dSprite CavemanSprite1;
    public tk2dSprite CavemanSprite2;
    public tk2dSprite MonsterSprite;

    private AnimatePopUp popUpAnimation;
    public Action<TutorialNewCaveAvailablePopup> OnPopUpClosed;
    
    void Awake()
    {
        // Fetched in Awake because Unity runs Awake before OnEnable, which subscribes to this
        // component's events.
        popUpAnimation = GetComponent<AnimatePopUp>();
    }

    void Start()
    {
        popUpAnimation.OpenPopUp();

        GameHandler.Instance.PauseHandler.Pause(gameObject, true, false, true);
    }

    void OnEnable()
    {
        // Each subscription is undone in OnDisable, so a disabled popup ignores clicks and
        // animation ends.
        popUpAnimation.OnClosePopUpFinished += OnClosePopUpFinished;
        popUpAnimation.OnOpenPopUpFinished += OnOpenPopupFinished;
        buttonController.OnClick += OnCloseButtonPressed;
    }

    void OnDisable()
    {
        popUpAnimation.OnClosePopUpFinished -= OnClosePopUpFinished;
        popUpAnimation.OnOpenPopUpFinished -= OnOpenPopupFinished;
        buttonController.OnClick -= OnCloseButtonPressed;
    }

    public void UpdatePopUp(PopUpData data)
    {
        TitleText.text = data.Title;
        TitleText.Commit();

        HeaderText.text = data.Header;
        HeaderText.Commit();

        DescriptionText.text = data.Description;
        DescriptionText.Commit();

        CaveSprite.SetSprite(data.CaveSpriteID);
        // Both caveman sprites get the same id.
        CavemanSprite1.SetSprite(data.CavemanSpriteID);
        CavemanSprite2.SetSprite(data.CavemanSpriteID);
        MonsterSprite.SetSprite(data.MonsterSpriteID);

    }

    void OnCloseButtonPressed()
    {
        popUpAnimation.ClosePopUp();
    }

    void OnOpenPopupFinished()
    {
    }

    void OnClosePopUpFinished()
    {
        // The game resumes before the listener is told, and the listener gets this instance.
        GameHandler.Instance.PauseHandler.Resume(gameObject);

        if (OnPopUpClosed != null)
        {
            OnPopUpClosed(this);
        }
    }
}
