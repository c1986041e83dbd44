/*
 * Reports tab choices from a tk2dUIToggleButtonGroup as identifier strings. Each identifier is
 * read from a LevelBuilderTabToggleButtonController on the chosen button. Start subscribes to
 * group changes and then reports the first button as the default. Listeners must attach to
 * OnTabSelected before Start to receive that default.
 */
using System;
using UnityEngine;

public class LevelBuilderTabsController : MonoBehaviour
{
    public Action<string> OnTabSelected;

    private tk2dUIToggleButtonGroup toggleGroup;

    // Use this for initialization
    void Start()
    {
        toggleGroup = GetComponent<tk2dUIToggleButtonGroup>();
        toggleGroup.OnChange += OnToggleButtonChanged;

        SetToDefault();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SetToDefault()
    {
        // ToggleBtns[0] must exist and carry the identifier component. The group's own selection
        // is not changed here.
        tk2dUIToggleButton defaultButton = toggleGroup.ToggleBtns[0];
        string identifier = defaultButton.gameObject.GetComponent<LevelBuilderTabToggleButtonController>().Identifier;

        if(OnTabSelected != null)
        {
            OnTabSelected(identifier);
        }
    }

    private void OnToggleButtonChanged(tk2dUIToggleButtonGroup obj)
    {
        if (OnTabSelected != null)
        {
            string identifier = toggleGroup.SelectedToggleButton.GetComponent<LevelBuilderTabToggleButtonController>().Identifier;
            if (OnTabSelected != null)
            {
                OnTabSelected(identifier);
            }
        }
    }
}
