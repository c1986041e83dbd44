using System;
using UnityEngine;

/// <summary>
/// Popup that links a waypoint to a waypoint of another path: collectionChooser picks the path
/// (never the waypoint's own), waypointChooser one of that path's waypoints. Set hands on
/// { path, waypoint, linked path, linked waypoint }, all one-based, and hides the popup.
/// </summary>
public class WaypointLinkerController : MonoBehaviour
{
	public WaypointChooserController collectionChooser;
	public WaypointChooserController waypointChooser;
	public tk2dTextMesh displayText;
	public tk2dUIItem setButton;
	public tk2dUIItem cancelButton;

	public Func<int, int> GetActivePathWaypointsCount;
	public Func<int, Color> GetPathColor;
	public Action<int[]> OnSetButtonClick;

	private int path;
	private int waypoint;

	private void Awake()
	{
		// Set here, as the owner sets the choosers right after instantiating the popup.
		collectionChooser.OnSelectedNumberChanged = OnPathChosen;
	}

	private void OnEnable()
	{
		setButton.OnClick += OnSetClick;
		cancelButton.OnClick += OnCancelClick;
	}

	private void OnDisable()
	{
		setButton.OnClick -= OnSetClick;
		cancelButton.OnClick -= OnCancelClick;
	}

	/// <summary>
	/// The waypoint to link: its path number and its own number.
	/// </summary>
	public void SetDisplayText(string pathNumber, string waypointNumber)
	{
		path = int.Parse(pathNumber);
		waypoint = int.Parse(waypointNumber);

		displayText.text = "Link path " + pathNumber + " waypoint " + waypointNumber + " to";
		displayText.Commit();
	}

	/// <summary>
	/// The waypoint chooser counts the chosen path's waypoints, and the path shows in its colour.
	/// </summary>
	private void OnPathChosen()
	{
		int chosenPath = collectionChooser.SelectedNumber;
		if (chosenPath < 1 || chosenPath > collectionChooser.CollectionCount)
		{
			return;
		}

		if (GetPathColor != null)
		{
			collectionChooser.currentCollectionBG.color = GetPathColor(chosenPath);
		}

		if (GetActivePathWaypointsCount != null)
		{
			int count = GetActivePathWaypointsCount(chosenPath);
			waypointChooser.CollectionCount = count;
			if (count > 0 && waypointChooser.SelectedNumber > count)
			{
				waypointChooser.SelectedNumber = count;
			}
		}
	}

	private void OnSetClick()
	{
		int linkedWaypoint = waypointChooser.SelectedNumber;
		// A path without waypoints has nothing to link to.
		if (linkedWaypoint < 1 || linkedWaypoint > waypointChooser.CollectionCount)
		{
			return;
		}

		if (OnSetButtonClick != null)
		{
			OnSetButtonClick(new int[] { path, waypoint, collectionChooser.SelectedNumber, linkedWaypoint });
		}
		gameObject.SetActive(false);
	}

	private void OnCancelClick()
	{
		gameObject.SetActive(false);
	}
}
