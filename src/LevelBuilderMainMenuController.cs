/*
 * Runs a level builder pop-up menu. Start pauses through a PauseController on the same object,
 * opens the pop-up through AnimatePopUp and hooks up three buttons. The close button plays the
 * close animation, and the object destroys itself when that animation finishes. Create loads the
 * "LevelBuilderMain" scene. Load/edit spawns a second menu from a prefab, and this menu is
 * destroyed when that second menu reports it is closing. Pause and Resume each look up
 * PauseController again, so it must stay on this object while the menu exists.
 */
using System;
using UnityEngine;

public class LevelBuilderMainMenuController : MonoBehaviour
{
    public GameObject LevelBuilderLoadEditPrefab;
    public tk2dUIItem closeButton;
    public tk2dUIItem createNewMapButton;
    public tk2dUIItem loadEditMapButton;

    void Start()
    {
        Pause();

        AnimatePopUp animateComp = GetComponent<AnimatePopUp>();
        animateComp.OnOpenPopUpFinished += OpenPopUpFinished;
        animateComp.OnClosePopUpFinished += ClosePopUpFinished;
        animateComp.OpenPopUp();

        closeButton.OnClick += OnCloseButtonClicked;
        createNewMapButton.OnClick += OnCreateNewMapButtonClicked;
        loadEditMapButton.OnClick += OnLoadEditMapButtonClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        // Pairs with the Pause in Start. Both ways this object is destroyed here, the close
        // animation ending and the load/edit menu closing, end the pause through this call.
        Resume();
    }

    private void OnCreateNewMapButtonClicked()
    {
        Application.LoadLevel("LevelBuilderMain");
    }

    private void OnLoadEditMapButtonClicked()
    {
        GameObject popup = UnityEngine.Object.Instantiate(LevelBuilderLoadEditPrefab) as GameObject;
        LevelBuilderLoadEditMenuController loadEditMenu = popup.GetComponent<LevelBuilderLoadEditMenuController>();
        loadEditMenu.OnBackToLevelBuilderMainMenu += OnBackToLevelBuilderMainMenu;
        // Closing the load/edit menu also destroys this menu, and OnDestroy then resumes the game.
        loadEditMenu.OnCloseLevelBuilderLoadEditMenu += OnCloseLevelBuilderLoadEditMenu;
    }

    private void OnCloseButtonClicked()
    {
        ClosePopup();
    }

    private void OpenPopUpFinished()
    {
    }

    private void ClosePopUpFinished()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    private void ClosePopup()
    {
        // Disabling the button means a further click during the animation cannot call ClosePopUp
        // again.
        closeButton.enabled = false;
        var animatePopUp = gameObject.GetComponent<AnimatePopUp>();
        animatePopUp.ClosePopUp();
    }

    private void Pause()
    {
        PauseController pause = GetComponent<PauseController>();
        pause.Pause();
    }

    private void Resume()
    {
        PauseController pause = GetComponent<PauseController>();
        pause.Resume();
    }

    private void OnBackToLevelBuilderMainMenu()
    {
       
    }

    private void OnCloseLevelBuilderLoadEditMenu()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
