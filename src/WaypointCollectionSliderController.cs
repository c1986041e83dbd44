using System;
using UnityEngine;

/// <summary>
/// Level builder panel for the paths: previous and next step through the paths (one-based,
/// wrapping) and make the shown one active; add and delete work on the active path's waypoints,
/// clear links drops the shown path's links. Its owner hides it on Close.
/// </summary>
public class WaypointCollectionSliderController : MonoBehaviour
{
	public tk2dUIItem previousButton;
	public tk2dUIItem nextButton;
	public tk2dUIItem addWaypointButton;
	public tk2dUIItem deleteWaypointButton;
	public tk2dUIItem clearLinksButton;
	public tk2dUIItem closeButton;
	public tk2dTextMesh collectionText;
	public tk2dSprite collectionColor;

	public Action<int> ActiveCollectionChanged;
	public Action AddWaypointButtonClicked;
	public Action DeleteWaypointButtonClicked;
	public Action<int> ClearLinksButtonClicked;
	public Action Close;
	public Func<int, Color> GetPathColor;

	public int waypointCollectionCount;

	private int currentWaypointCollection;

	/// <summary>
	/// The shown path; setting it only shows it, it tells no one.
	/// </summary>
	public int CurrentWaypointCollection
	{
		get
		{
			return currentWaypointCollection;
		}

		set
		{
			currentWaypointCollection = value;

			collectionText.text = "Path " + currentWaypointCollection;
			collectionText.Commit();

			if (GetPathColor != null && currentWaypointCollection > 0 && currentWaypointCollection <= waypointCollectionCount)
			{
				collectionColor.color = GetPathColor(currentWaypointCollection);
			}
		}
	}

	private void OnEnable()
	{
		previousButton.OnClick += OnPreviousClick;
		nextButton.OnClick += OnNextClick;
		addWaypointButton.OnClick += OnAddWaypointClick;
		deleteWaypointButton.OnClick += OnDeleteWaypointClick;
		clearLinksButton.OnClick += OnClearLinksClick;
		closeButton.OnClick += OnCloseClick;
	}

	private void OnDisable()
	{
		previousButton.OnClick -= OnPreviousClick;
		nextButton.OnClick -= OnNextClick;
		addWaypointButton.OnClick -= OnAddWaypointClick;
		deleteWaypointButton.OnClick -= OnDeleteWaypointClick;
		clearLinksButton.OnClick -= OnClearLinksClick;
		closeButton.OnClick -= OnCloseClick;
	}

	private void OnPreviousClick()
	{
		ChangeCollection(currentWaypointCollection <= 1 ? waypointCollectionCount : currentWaypointCollection - 1);
	}

	private void OnNextClick()
	{
		ChangeCollection(currentWaypointCollection >= waypointCollectionCount ? 1 : currentWaypointCollection + 1);
	}

	private void ChangeCollection(int collection)
	{
		if (waypointCollectionCount < 1 || collection == currentWaypointCollection)
		{
			return;
		}

		CurrentWaypointCollection = collection;
		if (ActiveCollectionChanged != null)
		{
			ActiveCollectionChanged(collection);
		}
	}

	private void OnAddWaypointClick()
	{
		if (AddWaypointButtonClicked != null)
		{
			AddWaypointButtonClicked();
		}
	}

	private void OnDeleteWaypointClick()
	{
		if (DeleteWaypointButtonClicked != null)
		{
			DeleteWaypointButtonClicked();
		}
	}

	private void OnClearLinksClick()
	{
		if (ClearLinksButtonClicked != null)
		{
			ClearLinksButtonClicked(currentWaypointCollection);
		}
	}

	private void OnCloseClick()
	{
		if (Close != null)
		{
			Close();
		}
	}
}
