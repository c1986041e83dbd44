/*
 * Marks a loot object as collectable only between landing and the next launch. When
 * LootsController reports that the target was reached, it raises LootCollected, but only while
 * both CanBeCollected and IsCollectable hold. LootController reads and writes Value as the loot's
 * worth.
 */
using System;
using UnityEngine;

public class Collector : MonoBehaviour
{
	public LootType Type;
	public int Value;
	public bool IsCollectable = true;
	
	[SerializeField] private bool canBeCollected;
	
	public Action<bool> OnCanbeCollectedToggled;
	public Action LootCollected;
	
	public bool CanBeCollected 
	{
		get 
		{
			return canBeCollected;
		}
		set
		{
			canBeCollected = value;

			if (OnCanbeCollectedToggled != null)
			{
				OnCanbeCollectedToggled(canBeCollected);
			}
		}
	}
	
	private LootsController lootsController;
	private int inTriggerCount;
	
	private void Awake()
	{
		if (HasLootsController())
		{
			lootsController.OnLaunchStarted += new Action<GameObject>(OnTrajectoryStarted);
			lootsController.OnLaunchFinished += new Action<GameObject>(OnTrajectoryFinished);
			lootsController.OnTargetReached += new Action(OnTargetReached);
		}
	}
	
	private void OnEnable()
	{
		IsCollectable = true;
	}

	void OnDisable()
	{
		// The setter is used here so OnCanbeCollectedToggled listeners also see the reset.
		CanBeCollected = false;
		IsCollectable = true;
		inTriggerCount = 0;
	}
	
	void OnDestroy()
	{
		if (HasLootsController())
		{
			// Removing a newly built delegate works because delegates made from the same method
			// and instance compare equal.
			lootsController.OnLaunchStarted -= new Action<GameObject>(OnTrajectoryStarted);
			lootsController.OnLaunchFinished -= new Action<GameObject>(OnTrajectoryFinished);
			lootsController.OnTargetReached -= new Action(OnTargetReached);
		}
	}
	
	private void OnTrajectoryFinished(GameObject loot)
	{
		CanBeCollected = true;
	}
	
	private void OnTrajectoryStarted(GameObject loot)
	{
		CanBeCollected = false;
	}
	
	private void OnTargetReached()
	{
		// Collection needs the loot to have landed (CanBeCollected), no outside block
		// (IsCollectable, set for example by FlowerController.ToggleIsCollectable), and a
		// listener.
		if (CanBeCollected && IsCollectable && LootCollected != null)
		{
			LootCollected();
		}
	}
	
	private bool HasLootsController()
	{
		if (lootsController == null)
		{
			lootsController = GetComponent<LootsController>();
		}
		
		return lootsController != null;
	}
}
