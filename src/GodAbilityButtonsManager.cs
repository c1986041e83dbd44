/*
 * Manages a row of ability buttons: click selection, a lock until the first wave starts, layout of
 * the visible buttons, and showing or hiding them through scale. Awake records each button's
 * scale. OnEnable subscribes to button clicks and messenger events and restores that scale.
 * OnDisable unsubscribes and shrinks the buttons to zero. Before the first "EventWaveStarted"
 * message, a click only shows a temporary popup. After it, clicks toggle selection so that clicks
 * leave at most one button selected.
 */
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

public class GodAbilityButtonsManager : MonoBehaviour
{
    public GodAbilityButtonController[] buttons;


    private bool roundStarted = false;
    private GameObject godAbilityNotAvailablePopUp;
    public GameObject GodAbilityNotAvailablePrefab;

    private bool hideButtons = false;

    /// <summary>
    /// Visible buttons are placed at x = -56 + 93 * index among visible buttons, so the third
    /// visible button sits at 130.
    /// </summary>
    private float buttonStartPosX = -56f;
    private float buttonSpacingX = 93f;

    private bool clickable = true;
    public bool Clickable
    {
        get { return clickable; }
        set
        {
            clickable = value;

            foreach (GodAbilityButtonController button in buttons)
            {
                button.Clickable = clickable;
            }
        }
    }

    public bool HideButtons
    {
        get { return hideButtons;  }
        set
        {
            hideButtons = value;

            foreach(GodAbilityButtonController button in buttons)
            {
                // Only unlocked buttons follow the hide flag; locked buttons keep their current
                // hidden state.
                if (button.isUnlocked)
                {
                    button.IsHidden = hideButtons;
                }
            }
        }
    }

    /// <summary>
    /// Filled in Awake; OnEnable wires up click handling only for buttons recorded here.
    /// </summary>
    private Dictionary<GodAbilityButtonController, Vector3> originalScales = new Dictionary<GodAbilityButtonController, Vector3>();

    #region events
    void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];
            if (button != null)
            {
                originalScales.Add(button, button.gameObject.transform.localScale);
            }
        }
    }

    void Start()
    {

    }

    void ShowGodAbilityNotAvailablePopUp()
    {
        if (!godAbilityNotAvailablePopUp)
        {
            godAbilityNotAvailablePopUp = Instantiate(GodAbilityNotAvailablePrefab);

            int unhiddenButtons = 0;

            foreach (var button in buttons)
            {
                if (!button.IsHidden)
                    unhiddenButtons++;
            }

            // Shifts the popup left by one spacing for each visible slot short of three; with one
            // visible button it moves by -186.
            if (unhiddenButtons < 3)
            {
                godAbilityNotAvailablePopUp.transform.Translate(-buttonSpacingX * (3 - unhiddenButtons), 0f, 0f);
            }
        }
    }

    void OnButtonClicked(GodAbilityButtonController button)
    {
        if (!roundStarted)
        {
            ShowGodAbilityNotAvailablePopUp();
            // Cancelling first restarts the 5-second timer, so repeated clicks keep the popup open
            // until 5 seconds after the last one.
            CancelInvoke("CloseGodAbilityNotAvailablePopUp");
            Invoke("CloseGodAbilityNotAvailablePopUp", 5f);
            return;
        }

        // Checked after the round test, so the popup still appears before the first wave even when
        // clicking is disabled.
        if (!clickable)
        {
            return;
        }

        if (button.Selected)
        {
            button.Selected = false;
        }
        else
        {
            // Deselects every other button before selecting this one, so a click leaves a single
            // selection.
            foreach(var otherButton in buttons)
            {
                if (button != otherButton)
                {
                    otherButton.Selected = false;
                }
            }

            button.Selected = true;
        }

    }

    /// <summary>
    /// Move buttons around based on unlock
    /// </summary>
    public void UpdateButtonPosition()
    {
        int unhiddenButtons = 0;

        foreach (var animation in buttons)
        {
            if (!animation.IsHidden)
            {
                animation.transform.localPosition = new Vector3(buttonStartPosX + buttonSpacingX * unhiddenButtons, animation.transform.localPosition.y, animation.transform.localPosition.z);
                unhiddenButtons++;
            }
        }

    }

    void OnEnable()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];
            if (button != null && originalScales.ContainsKey(button))
            {
                button.OnButtonClicked += OnButtonClicked;
                // Restores the scale captured in Awake; OnDisable sets it to zero, which hides the
                // buttons while disabled.
                button.gameObject.transform.localScale = originalScales[button];
            }
        }

        Messenger<Wave>.AddListener("EventWaveStarted", FirstWaveSpawned);
        Messenger.AddListener("EventItemShopClicked", OnItemShopClicked);
    }

    void OnDisable()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];
            if (button != null)
            {
                button.OnButtonClicked -= OnButtonClicked;
                if (originalScales.ContainsKey(button))
                {
                    button.gameObject.transform.localScale = Vector3.zero;
                }
            }
        }

        // Once the round has started, FirstWaveSpawned has already removed this listener.
        if (!roundStarted)
            Messenger<Wave>.RemoveListener("EventWaveStarted", FirstWaveSpawned);

        Messenger.RemoveListener("EventItemShopClicked", OnItemShopClicked);
    }

    /// <summary>
    /// Opening the item shop clears any selected ability.
    /// </summary>
    void OnItemShopClicked()
    {
        foreach (var button in buttons)
            if (button.Selected)
                button.Selected = false;
    }

    void FirstWaveSpawned(Wave wave)
    {
        roundStarted = true;
        CloseGodAbilityNotAvailablePopUp();
        // Unsubscribes itself, so only the first wave runs this handler.
        Messenger<Wave>.RemoveListener("EventWaveStarted", FirstWaveSpawned);
    }

    private void CloseGodAbilityNotAvailablePopUp()
    {
        if (godAbilityNotAvailablePopUp != null)
        {
            // After Destroy, Unity's null check treats the field as empty, so the next early click
            // creates a fresh popup.
            Destroy(godAbilityNotAvailablePopUp);
        }
    }
    #endregion
}
