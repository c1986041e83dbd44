/*
 * Tracks repair objects that come within range and repairs the nearest one that has asked for
 * repair. Entering range subscribes to a controller's request, full and destroyed events. Only
 * controllers that have raised a request go into repairsOnQueue. Every change to that queue or to
 * CanRepair goes through GetPriorityRepair, which drops destroyed entries and sorts the queue by
 * distance to this object. RepairObject then starts the nearest controller with repairData and
 * raises OnStartRepairing, or raises OnStopRepairing when there is no target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class HeroObjectRepairer : MonoBehaviour, IRepairer
{
	/// <summary>
	/// Current target; it is assigned only in RepairObject and cleared when the target leaves range
	/// or reports full.
	/// </summary>
	private RepairController objectToRepair;
	
	/* Events */
	public Action OnStartRepairing;
	public Action OnStopRepairing;
	public RepairData repairData;
	private bool canRepair;
	
	/* Lists */
	private List<RepairController> repairs = new List<RepairController>();
	/// <summary>
	/// Subset of repairs that have raised a request and have not yet reported full; only these are
	/// candidates for repair.
	/// </summary>
	private List<RepairController> repairsOnQueue = new List<RepairController>();
	
	/* Properties */
	public bool CanRepair
	{
		get{
			return canRepair;
		}
		set{
			canRepair = value;

			// Turning repair off stops the current target but keeps objectToRepair and the queue,
			// so turning it back on can resume with the nearest request.
			if(canRepair){
				RepairController repairController = GetPriorityRepair();
				if(repairController != null){
					RepairObject(repairController);
				}
			}else{
				if(objectToRepair != null){

					objectToRepair.StopRepair();
				}
			}
		}
	}
	
	
	/* ---------- Object in range */
	public void OnRepairControllerInRange(RepairController repairController)
	{
		if(repairController == null){
			return;
		}
		
		// Guards against subscribing twice, which would make every handler run twice per event.
		if(repairs.Contains(repairController)){
			return;
		}
		
		repairController.OnRepairRequest += new Action<RepairController>(OnRepairRequest);
		repairController.OnRepairFull += new Action<RepairController>(OnRepairFull);
		repairController.OnObjectDestroyed += new Action<RepairController>(OnObjectDestroyed);
		repairs.Add(repairController);
	}
	public void OnRepairControllerExitRange(RepairController repairController)
	{
		if(repairController == null){
            return;
        }

        if (!repairs.Contains(repairController))
        {
			return;
		}

		if(objectToRepair == repairController){
			objectToRepair = null;
		}
		
		// Removal with new delegate instances works because delegates compare equal by target and
		// method.
		repairController.OnRepairRequest -= new Action<RepairController>(OnRepairRequest);
		repairController.OnRepairFull -= new Action<RepairController>(OnRepairFull);
		repairController.OnObjectDestroyed -= new Action<RepairController>(OnObjectDestroyed);
		
		repairController.StopRepair();
		repairs.Remove(repairController);
		if(repairsOnQueue.Contains(repairController)){
			repairsOnQueue.Remove(repairController);
		}
		
		// OnStopRepairing is raised even when nothing was being repaired, whenever repair is off
		// or no request remains.
		RepairController priorityRepair = GetPriorityRepair();
		if(CanRepair && priorityRepair != null){
			RepairObject(priorityRepair);
		}else{
			if(OnStopRepairing != null){
				OnStopRepairing();
            }
		}
	}	
	
	/* ---------- Repairs */
	private void OnRepairRequest(RepairController repairController)
	{
		if(repairController == null){
			return;
		}
		
		
		if(repairsOnQueue.Contains(repairController)){
			return;
		}
		// Requests that arrive while repair is off are dropped, not queued, so the controller must
		// request again later.
		if(!CanRepair){
			return;
		}
		
		repairsOnQueue.Add(repairController);
		RepairController priorityRepair =  GetPriorityRepair();
		// Switches only when the nearest request is not the current target. For example, with the
		// current target 2 units away and a new request at 5, the sort keeps the current target
		// first and no restart happens.
		if(priorityRepair != objectToRepair){
			RepairObject(priorityRepair);
		}
	}

	private void OnRepairFull(RepairController repairController)
	{
		if(!repairsOnQueue.Contains(repairController))
		{
			return;
		}
		
		repairController.StopRepair();
		repairsOnQueue.Remove(repairController);
		
		// If the queue is now empty, GetPriorityRepair returns null, which equals the cleared
		// objectToRepair, so RepairObject is not called a second time.
		if(repairController == objectToRepair){
			objectToRepair = null;
			if(CanRepair){
				if(OnStopRepairing != null){
					OnStopRepairing();
				}
			}
		}
			
		if(CanRepair){
			RepairController priorityRepair = GetPriorityRepair();
			if(priorityRepair != objectToRepair){
				RepairObject(priorityRepair);
			}
		}
	}

	    /* ---------- Object Destroyed */
    private void OnObjectDestroyed(RepairController repairController)
    {
		// A null argument sweeps out every destroyed entry, because Unity's == reports destroyed
		// objects as null.
		if(repairController == null){
			// remove all nulls from list
			repairs.RemoveAll(item => item == null);
			repairsOnQueue.RemoveAll(item => item == null);
		}else{
			if(!repairs.Contains(repairController)){
				return;
			}
            repairs.Remove(repairController);
            if (repairsOnQueue.Contains(repairController))
            {
                repairsOnQueue.Remove(repairController);
            }

            repairController.OnRepairRequest -= new Action<RepairController>(OnRepairRequest);
            repairController.OnRepairFull -= new Action<RepairController>(OnRepairFull);
			repairController.OnObjectDestroyed -= new Action<RepairController>(OnObjectDestroyed);
		}
        if (CanRepair)
        {
			RepairController priorityRepair =  GetPriorityRepair();
			if(priorityRepair != objectToRepair){
				RepairObject(priorityRepair);
			}
        }
        else
        {
            if (OnStopRepairing != null)
            {
                OnStopRepairing();
            }
        }
    }
	
	/* ---------- Private Methods */
	private void RepairObject(RepairController repairController)
	{
		// Passing null is how the target gets cleared together with OnStopRepairing.
		objectToRepair = repairController;
		if(objectToRepair != null){
			objectToRepair.StartRepair(repairData);
			if(OnStartRepairing != null){
				OnStartRepairing();
            }
		}
		else{
			if(OnStopRepairing != null){
				OnStopRepairing();
            }
		}
	}
	
	private RepairController GetPriorityRepair()
	{

        // Destroyed objects are removed first; reading their transform during the sort would
        // throw.
        repairs.RemoveAll(item => item == null);
        repairsOnQueue.RemoveAll(item => item == null);
        if (repairsOnQueue.Count>0){
			// Sorts in place, nearest first, so the queue order persists between calls.
			repairsOnQueue.Sort(delegate(RepairController x, RepairController y) {
				return (Vector2DHelper.DistanceBetwenPoints(x.transform.position,transform.position).CompareTo
                    (Vector2DHelper.DistanceBetwenPoints(y.transform.position, transform.position)));
            });
			return repairsOnQueue.First<RepairController>();
		}
		return null;
	}
}
