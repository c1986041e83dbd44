/*
 * Builds one toggle tab per upgrade level and reports the selected zero-based level through
 * OnTabChange, whether the change comes from the toggle group or from a call with an unchanged
 * count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EncyclopediaCavemanUpgradeTabsController : MonoBehaviour {

	public delegate void EncyclopediaCavemanUpgradeTabsDelegate(int level);

	public tk2dUIToggleButtonGroup toggleGroup;
	public GameObject upgradeTabPrefab;
	public EncyclopediaCavemanUpgradeTabsDelegate OnTabChange;

	private List<GameObject> tabGameObjects = new List<GameObject>();
	private int tabCount;

	void OnDisable()
	{
		ClearList();
	}

	void OnEnable()
	{
		// Tabs are destroyed on disable, so tabCount is zeroed first to force SetNumberOfTabs past
		// its unchanged-count branch and rebuild the old number of tabs.
		int oldCount = tabCount;
		tabCount = 0;
		SetNumberOfTabs(oldCount);
	}

	// Use this for initialization
	void Awake () {
		toggleGroup.OnChange += OnToggleChange;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void ClearList()
	{
		foreach(GameObject go in tabGameObjects) {
			GameObject.Destroy(go);
		}
		tabGameObjects.Clear();
	}

	public void SetNumberOfTabs(int count)
	{
		if (tabCount == count) {
			if (toggleGroup.ToggleBtns.Length > 0) {
				toggleGroup.SelectedIndex = 0;
				if (OnTabChange != null) {
					OnTabChange(toggleGroup.SelectedIndex);
				}
			}
			return;
		}

		ClearList();
		
		tabCount = count;
		List<tk2dUIToggleButton> tabs = new List<tk2dUIToggleButton>();
		

		Vector3 position = Vector3.zero;
		position.z = -1.0f;
		// Tabs go from the highest level leftwards, each shifted by its collider width: with three
		// tabs, "Lv 3" sits at x 0, "Lv 2" one width left, "Lv 1" two widths left; the list is
		// then reversed so index 0 is level 1.
		for(int i = count; i > 0; i--) {
			
			GameObject tabGO = GameObject.Instantiate(upgradeTabPrefab) as GameObject;
			tabGO.GetComponent<CavemanUpgradeTabController>().setLabelText("Lv " + i.ToString());
			tabGO.transform.parent = gameObject.transform;
			tabGO.transform.localPosition = position;
			
			position.x = position.x - tabGO.GetComponent<BoxCollider>().size.x;
			
			tabs.Add(tabGO.GetComponent<tk2dUIToggleButton>());

			tabGameObjects.Add(tabGO);
		}
		
		tabs.Reverse();
		
		toggleGroup.AddNewToggleButtons(tabs.ToArray());
		toggleGroup.SelectedIndex = 0;
	}

	private void OnToggleChange(tk2dUIToggleButtonGroup group)
	{
		if (OnTabChange != null) {
			OnTabChange(toggleGroup.SelectedIndex);
		}
	}
}
