/*
 * Relays clicks from map-editor menu buttons to public Action fields that other code can assign,
 * and shows or hides those buttons. Start subscribes a handler to each button's OnClick and
 * applies the starting open state. Each handler calls its Action only when one is assigned. The
 * toggle button flips isOpen and calls ToggleMenu, which sets the buttons' visibility and the
 * toggle label.
 */
using UnityEngine;
using System;

public class MapEditorMenuController : MonoBehaviour {

	public tk2dUIItem mapEditorMenuToggleButton;

	public tk2dUIItem addAltarButton;
	public tk2dUIItem addAssetButton;

	public tk2dUIItem addPathButton;
	public tk2dUIItem removePathButton;

	public tk2dUIItem editWaypointCollectionButton;

	// Actions
	public Action OnAddAltar;
	public Action OnAddAsset;
	public Action OnAddPath;
	public Action OnAddWaypoint;
	public Action OnDeleteWaypoint;
	public Action OnRemovePath;
	public Action OnEditWaypointCollection;

	// UI objects
	public tk2dTextMesh toggleMenuText;

	/// <summary>
	/// The menu starts open, and Start applies this state so the buttons and label match it before
	/// any click.
	/// </summary>
	private bool isOpen = true;

	// Use this for initialization
	void Start () {

		mapEditorMenuToggleButton.OnClick += OnMapEditorMenuToggleButtonClick;

		addAltarButton.OnClick += new Action(OnAddAltarButtonClick);
		addAssetButton.OnClick += new Action(OnAddAssetButtonClick);

		addPathButton.OnClick += new Action(OnAddPathButtonClick);
		removePathButton.OnClick += new Action(OnRemovePathButtonClick);

		editWaypointCollectionButton.OnClick += new Action(OnEditWaypointCollectionButtonClick);

		// This sets the buttons' active state and the label from isOpen, whatever their state in
		// the scene.
		ToggleMenu(isOpen);

	}

	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// The state is flipped first and then reapplied, so each click switches between shown and
	/// hidden.
	/// </summary>
	private void OnMapEditorMenuToggleButtonClick() {

		isOpen = !isOpen;
		ToggleMenu(isOpen);

	}

	private void OnAddAltarButtonClick() {

		// If nothing is assigned, the click does nothing instead of throwing.
		if (OnAddAltar != null) {
			OnAddAltar();
		}

	}

	private void OnAddAssetButtonClick() {

		if (OnAddAsset != null) {
			OnAddAsset();
		}

	}

	private void OnAddPathButtonClick() {

		if (OnAddPath != null) {
			OnAddPath();
		}

	}

	private void OnAddWaypointButtonClick() {

		if (OnAddWaypoint != null) {
			OnAddWaypoint();
		}

	}

	private void OnDeleteWaypointButtonClick() {

		if (OnDeleteWaypoint != null) {
			OnDeleteWaypoint();
		}

	}

	private void OnRemovePathButtonClick() {

		if (OnRemovePath != null) {
			OnRemovePath();
		}

	}

	private void OnEditWaypointCollectionButtonClick() {

		if (OnEditWaypointCollection != null) {
			OnEditWaypointCollection();
		}

	}

	/// <summary>
	/// The toggle button is not hidden, so the menu can always be reopened. The label names what
	/// the next click will do.
	/// </summary>
	private void ToggleMenu(bool show) {

		addAltarButton.gameObject.SetActive(show);
		addAssetButton.gameObject.SetActive(show);
		addPathButton.gameObject.SetActive(show);
		editWaypointCollectionButton.gameObject.SetActive(show);
		removePathButton.gameObject.SetActive(show);

		if (show) {
			toggleMenuText.text = "Turn Menu OFF";
			// The text is committed after it is set, so the displayed mesh shows the new label.
			toggleMenuText.Commit();
		}
		else {
			toggleMenuText.text = "Turn Menu ON";
			toggleMenuText.Commit();
		}

	}

}
