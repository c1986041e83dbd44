/*
 * Decides when a loot object may be pulled toward a hero and reports that pull through callbacks.
 * The LootsController launch events switch the magnet off at launch and on at landing, and
 * CanTurnMagnetOn can block it at any time. A driver such as LootController calls
 * CalculatePositionToTarget each frame while a hero is in range and calls LostPositionToTarget
 * when the hero leaves. The first hero seen becomes the only target until it is lost, and each
 * later call raises OnMagnetToPosition with that hero's position.
 */
using UnityEngine;
using System;

public class CollectableLoot : MonoBehaviour
{
	[SerializeField] private bool canMagnet;
	
	public float radius = 55f;
	public float magnetSpeed = 4f;
	public float magnetSpeedFar = 4f;
	public float magnetRadius = 100.0f;
	public float magnetRadiusFar = 300.0f;
	
	public Action<GameObject> OnFoundTarget;
	public Action<Vector3> OnMagnetToPosition;
	public Action OnLostTarget;
	public Action<bool> OnMagnetToggled;
	
	public bool IsCollectable = true;
	
	private bool trajectoryFinished;

	public bool CanMagnet 
	{
		get {return canMagnet;}
		set
		{
			// While turning the magnet on is forbidden, every write is dropped, false included, so
			// CanTurnMagnetOn has to clear canMagnet itself in that case.
			if (!canTurnMagnetOn)
			{
				return;
			}
			
			canMagnet = value;

			if (OnMagnetToggled != null)
			{
				OnMagnetToggled(canMagnet);
			}
		}
	}

	private bool canTurnMagnetOn = true;

	public bool CanTurnMagnetOn 
	{ 
		set
		{
			canTurnMagnetOn = value;
			
			// Once the loot has landed, the new permission is applied at once.
			// Mid-flight, it can only clear the flag, so OnTrajectoryFinished decides later.
			if (trajectoryFinished && canTurnMagnetOn)
			{
				CanMagnet = true;
			}
			else if (trajectoryFinished)
			{
				// The field is written directly because the CanMagnet setter would drop this write
				// while canTurnMagnetOn is false.
				canMagnet = false;

				if (OnMagnetToggled != null)
				{
					OnMagnetToggled(canMagnet);
				}
			}
			else if (!canTurnMagnetOn)
			{
				// Mid-flight no event is raised. The flag stays off, and at landing the CanMagnet
				// = true in OnTrajectoryFinished is dropped by the setter.
				canMagnet = false;
			}
		}
		get {return canTurnMagnetOn;}
	}
	
	private GameObject currentTarget;
	
	private LootsController lootsController;

	void Awake()
	{
		if (HasLootsController())
		{
			// These hooks are added once per component lifetime, and OnDisable does not remove
			// them, so they stay across re-enables.
			lootsController.OnLaunchStarted += new Action<GameObject>(OnTrajectoryStarted);
			lootsController.OnLaunchFinished += new Action<GameObject>(OnTrajectoryFinished);
		}
	}
	
	void OnDisable()
	{
		// Every flag goes back to its declared start value, so a re-enabled object begins unlanded
		// and with no target; canMagnet is cleared without raising OnMagnetToggled.
		currentTarget = null;
		
		trajectoryFinished = false;
		canMagnet = false;
		IsCollectable = true;
		canTurnMagnetOn = true;
	}
	
	public void CalculatePositionToTarget(GameObject other)
	{
		if (CanMagnet && IsCollectable)
		{
			// Only the held target, or a new one when none is held, is acted on; a different hero
			// arriving while one is held is ignored.
			if (other.gameObject == currentTarget)
			{
				if (OnMagnetToPosition != null)
				{
					OnMagnetToPosition(currentTarget.transform.position);
				}
			}
			else if (currentTarget == null)
			{
				currentTarget = other.gameObject;
			
				if (OnFoundTarget != null)
				{
					OnFoundTarget(currentTarget);
				}
				
				if (OnMagnetToPosition != null)
				{
					OnMagnetToPosition(currentTarget.transform.position);
				}
			}
		}
	}
	
	public void LostPositionToTarget(GameObject other)
	{
		// Only the held target can be lost, so calls for any other hero do nothing.
		if (currentTarget == other.gameObject)
		{
			currentTarget = null;
			
			if (OnLostTarget != null)
			{
				OnLostTarget();
			}
		}
	}

	private void OnTrajectoryFinished(GameObject loot)
	{
		trajectoryFinished = true;
		
		// This goes through the setter, so landing turns the magnet on only if CanTurnMagnetOn is
		// still true.
		CanMagnet = true;
	}

	private void OnTrajectoryStarted(GameObject loot)
	{
		CanMagnet = false;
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
