/*
 * Slides a tab panel out and in, and shows one menu for the selected tab. Start hides the
 * background and tabs until AnimateSlideOut shows them; that call arrives as a message sent up
 * from a tab button. Each tab selection first hides the menu currently shown. It then either
 * reuses a menu already made for that identifier or instantiates the first Menus entry whose
 * identifier matches, parenting it under this object and caching it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelBuilderMenu
{
    public string identifier;
    public GameObject levelBuilderMenuPrefab;
}

public class LevelBuilderTabMenuController : MonoBehaviour
{
    public GameObject TabMenuBG;
    public GameObject LevelBuilderTabs;
    public LevelBuilderMenu[] Menus;

    private Animation slideAnimation;
    private GameObject activeMenu;
    /// <summary>
    /// Keyed by menu identifier. Each prefab is instantiated at most once and after that is only
    /// switched active.
    /// </summary>
    private Dictionary<string, GameObject> createdMenus = new Dictionary<string, GameObject>();

    void Awake()
    {
        slideAnimation = GetComponent<Animation>();
        LevelBuilderTabsController tabsController = LevelBuilderTabs.GetComponent<LevelBuilderTabsController>();
        // Subscribing in Awake, ahead of any Start, lets this receive the default tab that the
        // tabs controller reports from its own Start.
        tabsController.OnTabSelected += OnTabSelected;
    }

    // Use this for initialization
    void Start()
    {
        HideItems();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void AnimateSlideOut()
    {
        TabMenuBG.SetActive(true);
        LevelBuilderTabs.SetActive(true);
        slideAnimation.Play("LevelBuilderTabMenuSlideOut");
    }

    private void AnimateSlideIn()
    {
        slideAnimation.Play("LevelBuilderTabMenuSlideIn");
    }

    private void HideItems()
    {
        TabMenuBG.SetActive(false);
        LevelBuilderTabs.SetActive(false);
    }

    private void OnTabSelected(string identifier)
    {
        if(activeMenu != null)
        {
            // If the new identifier has no Menus entry, nothing is shown afterwards, and
            // activeMenu still refers to the menu just hidden.
            activeMenu.SetActive(false);
        }
        if (createdMenus.ContainsKey(identifier))
        {
            GameObject createdMenu = createdMenus[identifier];
            activeMenu = createdMenu;
            activeMenu.SetActive(true);
        }
        else
        {
            foreach(LevelBuilderMenu menu in Menus)
            {
                if(menu.identifier.Equals(identifier))
                {
                    GameObject popup = UnityEngine.Object.Instantiate(menu.levelBuilderMenuPrefab) as GameObject;
                    popup.transform.parent = gameObject.transform;
                    popup.transform.localPosition = new Vector3(134.0f, -100.0f, -1.5f);
                    activeMenu = popup;
                    // The key equals the identifier that failed ContainsKey above, so Add never
                    // meets a duplicate.
                    createdMenus.Add(menu.identifier, popup);
                    
                    // The first matching entry wins, and later entries with the same identifier
                    // are never used.
                    break;
                }
            }
        }
    }
}
