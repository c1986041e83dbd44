using System;
using UnityEngine;

/// <summary>
/// The monobehaviour class of the cave construction. Used for binding
/// one instance of cave construction and the prefab that should be
/// added when building completed.
/// </summary>
public class CaveConstructionController : MonoBehaviour
{
	public GameObject constructionRock;
	public GameObject constructionProgressbar;
	public GameObject cavePrefab;
	public int caveSlotId;
	public Action<CaveConstructionController> OnCompleted;

	private ConstructionProgressController progressController;
	private bool isBuilding;

	private void Awake()
	{
		progressController = constructionProgressbar.GetComponent<ConstructionProgressController>();
		// Subscribed once in Awake, so a pooled instance keeps a single handler across reuse.
		progressController.ProgressCompleted += OnProgressCompleted;
	}

	private void Start()
	{
	}

	public void StartBuilding()
	{
		// Repeated calls while a build runs are ignored and do not restart progress.
		if (isBuilding == true)
			return;

		isBuilding = true;
		progressController.StartProgress();
	}

	private void OnProgressCompleted()
	{
		// Cleared before OnCompleted so a handler can start a new build on this instance.
		isBuilding = false;

		if (OnCompleted != null)
		{
			OnCompleted(this);
		}
	}
}
