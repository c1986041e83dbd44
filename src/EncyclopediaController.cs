/*
 * Runs the encyclopedia popup: Awake wires the tab bar and close button, Start asks listeners to
 * gray out the camera, and each tab selection hides the current page and shows a page built from
 * the matching prefab, created once per identifier and cached.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a tab identifier with the prefab instantiated the first time that tab is selected.
/// </summary>
[System.Serializable]
public class Encyclopedia
{
	public string identifier;
	public GameObject encyclopediaPrefab;
}

public class EncyclopediaController : StandardPopupController {	
	public GameObject buttonClose;
	public GameObject tabs;

	public Encyclopedia[] Encyclopedias;

	private GameObject activeEncyclopedia;
	private Dictionary<string, GameObject> createdEncyclopedias = new Dictionary<string, GameObject>();

	
	protected void Awake()
	{
		base.Awake();
		disableBGM = false;
		
		EncyclopediaTabsController tabsController = tabs.GetComponent<EncyclopediaTabsController>();	
		tabsController.OnTabSelected = OnTabSelected;
		
		tk2dUIItem closeButton = buttonClose.GetComponent<tk2dUIItem>();
		closeButton.OnClick += ButtonSelectedClose;
	}
	
	protected void Start()
	{
		base.Start();
		Messenger<bool>.Broadcast( "EventGrayOutCamera",true , MessengerMode.DONT_REQUIRE_LISTENER );
	}

	/// <summary>
	/// An identifier with no matching entry leaves the previous page hidden and still stored as
	/// active, so nothing is shown. New pages are parented to the popup at z -1.5 and keyed by
	/// identifier, so later selections reuse them.
	/// </summary>
	private void OnTabSelected(string identifier)
	{
		if (activeEncyclopedia != null) {
			activeEncyclopedia.SetActive(false);
		}

		if (createdEncyclopedias.ContainsKey(identifier)) {
			GameObject encyclopedia = createdEncyclopedias[identifier];
			activeEncyclopedia = encyclopedia;
			activeEncyclopedia.SetActive(true);
		}
		else {
			foreach(Encyclopedia encyclopediaInfo in Encyclopedias) {
				if (encyclopediaInfo.identifier.Equals(identifier)) {
					GameObject encyclopedia = Instantiate(encyclopediaInfo.encyclopediaPrefab) as GameObject;
					encyclopedia.transform.parent = gameObject.transform;
					encyclopedia.transform.localPosition = new Vector3(0.0f, 0.0f, -1.5f);

					activeEncyclopedia = encyclopedia;
					createdEncyclopedias.Add(encyclopediaInfo.identifier, encyclopedia);
					break;
				}
			}
		}
	}
	
	private void ButtonSelectedClose()
	{
		Messenger<bool>.Broadcast( "EventCancelGrayOutCamera",true , MessengerMode.DONT_REQUIRE_LISTENER );
		buttonClose.GetComponent<tk2dUIItem>().enabled = false;
		AnimatePopUp animatePopUpController = gameObject.GetComponent<AnimatePopUp>();	
		animatePopUpController.ClosePopUp();
	}
}
