using System;
using UnityEngine;

/// <summary>
/// The repair side of a bone barricade: a hero in range repairs it at the rate of the hero's
/// RepairData. In a networked game only one player repairs a barricade at a time (occupied); the
/// network side hears of repairers coming and going, of damage and of full repair through the
/// actions here, and a client's repair calls go to the server instead of healing its own copy.
/// </summary>
public class BoneBarricadeRepairController : RepairController
{
	public bool occupied;
	public bool localRepairerOccupying;

	public Action OnBarricadeDamaged;
	public Action OnBarricadeFullyRepaired;
	public Action<GameObject> OnRepairerEnterRange;
	public Action<GameObject> OnRepairerExitRange;
	public Action<RepairData> OnStartRepairCalled;
	public Action OnStopRepairCalled;

	/// <summary>
	/// Without an interval of its own the barricade heals the repair rate once a second.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (repairInterval <= 0f)
		{
			repairInterval = 1f;
		}
	}

	protected override void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.GetComponent(typeof(IRepairer)) != null && OnRepairerEnterRange != null)
		{
			OnRepairerEnterRange(other.gameObject);
		}
		base.OnTriggerEnter(other);
	}

	protected override void OnTriggerExit(Collider other)
	{
		if (other.gameObject.GetComponent(typeof(IRepairer)) != null && OnRepairerExitRange != null)
		{
			OnRepairerExitRange(other.gameObject);
		}
		base.OnTriggerExit(other);
	}

	/// <summary>
	/// The repairer's data sets the rate; an interval of 0 keeps the barricade's own.
	/// </summary>
	public override void StartRepair(RepairData data = null)
	{
		if (data != null)
		{
			repairRate = data.RepairRate;
			if (data.RepairInterval > 0f)
			{
				repairInterval = data.RepairInterval;
			}
		}

		if (Network.isClient)
		{
			if (occupied && !localRepairerOccupying)
			{
				return;
			}
			if (OnStartRepairCalled != null)
			{
				OnStartRepairCalled(new RepairData(repairRate, repairInterval));
			}
			return;
		}

		base.StartRepair(data);
	}

	public override void StopRepair()
	{
		if (Network.isClient)
		{
			if (OnStopRepairCalled != null)
			{
				OnStopRepairCalled();
			}
			return;
		}

		base.StopRepair();
	}

	protected override void OnHealthReduced(float damage)
	{
		if (OnBarricadeDamaged != null)
		{
			OnBarricadeDamaged();
		}
		base.OnHealthReduced(damage);
	}

	protected override void OnHealthFull()
	{
		if (OnBarricadeFullyRepaired != null)
		{
			OnBarricadeFullyRepaired();
		}
		base.OnHealthFull();
	}
}
