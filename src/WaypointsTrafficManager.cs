/*
 * Registers each child path under the GoPaths object by its start waypoint's path number, then
 * hands monsters lane waypoint lists from either the active path or a path chosen from wave data.
 * Start registers the paths before any key is activated, so SetActiveWaypoint depends on that
 * registration. Changing the active key fires OnActiveKeyChanged with the path's last waypoint
 * position, then OnActivePathChanged with its link info.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WaypointsInfo
{
	public int LaneNumber;
	public List<Transform> WaypointsList;
	public WaypointLinkInfo[] LinkInfo;
}

public class WaypointsTrafficManager : MonoBehaviour
{
	public System.Action<int, WaypointLinkInfo[]> OnActivePathChanged;
	public System.Action<Vector3> OnActiveKeyChanged;
	public int defaultKey = 1;
	/// <summary>
	/// This field hides Behaviour.enabled. It chooses between the active path and a wave-chosen
	/// path rather than toggling the component.
	/// </summary>
	public bool enabled = false;

	Dictionary<int, WaypointTrafficSystem> waypointsDictionary = new Dictionary<int, WaypointTrafficSystem>();

	int[] activeWaypointKeys;
	/// <summary>
	/// This starts at 0, so SetActiveWaypoint(0) is ignored even if path 0 is registered.
	/// </summary>
	int activeKey;
	public int ActivePathNumber { get { return activeKey; }}
	private GameObject pathsHolder;
	private GameObject PathsHolder
	{
		get
		{
			if (pathsHolder == null)
			{
				pathsHolder = GameObject.FindGameObjectWithTag("GoPaths");
			}
			return pathsHolder;
		}
	}

	#region Monobehavior
	void Start()
	{
		RegisterAllWaypoints();
		if(enabled)
		{
			SetActiveWaypoint(defaultKey);
		}
	}
	#endregion

	#region Register Points
	/// <summary>
	/// Duplicate path numbers make Dictionary.Add throw ArgumentException, and a child without a
	/// WaypointTrafficSystem throws on access.
	/// </summary>
	void RegisterAllWaypoints()
	{
		// Get all ChildPaths
		for(int i = 0; i < PathsHolder.transform.childCount; i++)
		{
			//get the associated path system
			WaypointTrafficSystem wts = PathsHolder.transform.GetChild(i).GetComponent<WaypointTrafficSystem>();
			//get the waypoint's ID
			waypointsDictionary.Add(wts.GetStartOfWaypoints().GetComponent<WaypointID>().pathNumber, wts);
		}

		activeWaypointKeys = waypointsDictionary.Keys.ToArray();
	}
	#endregion

	#region Set Active Waypoints
	public void SetActiveWaypoint(int key)
	{
		if(!activeWaypointKeys.Contains(key) || activeKey.Equals(key))
		{
			return;
		}

		activeKey = key;
		
		int finalWaypointIndex = waypointsDictionary[activeKey].Waypoints.Length - 1;
		// OnActiveKeyChanged is invoked without a null check, so it must be subscribed before a
		// new key is set.
		OnActiveKeyChanged(waypointsDictionary[activeKey].Waypoints[finalWaypointIndex].transform.position);
		
		UpdateActiveWaypoints();
	}
	
	void UpdateActiveWaypoints()
	{
		if(OnActivePathChanged != null)
		{
			WaypointTrafficSystem wts = waypointsDictionary[activeKey];
			OnActivePathChanged(activeKey, wts.linkInfo);
		}
	}
	
	public List<Transform> GetUpdatedPathList(int waveId, int laneNumber)
	{
		List<Transform> waypointsList = new List<Transform>();
		
		GameObject[] selectedLaneChildPaths = waypointsDictionary[activeKey].GetLaneWaypoints(waveId, laneNumber);
		foreach(GameObject path in selectedLaneChildPaths)
		{
			waypointsList.Add(path.transform);
		}
		return waypointsList;
	}
	#endregion
	
	#region Get New Waypoints
	public WaypointsInfo GetWaypoints(Wave waveData, bool forcedWaypoint)
	{
		List<Transform> newWaypoints = new List<Transform>();
		GameObject[] selectedLaneChildPaths;
		WaypointsInfo returnInfo = new WaypointsInfo();
		
		// the current path should be active if you're on reconnect or continue game
		WaypointTrafficSystem selectedLane;
		if(enabled)
		{
			// use this when we have multiple paths per level
           
			selectedLane = waypointsDictionary[activeKey];
		}
		else
		{
            // use this to pick a random path to use
            GameObject pathObject;
			// PathNumber is 1-based: a value in 1..childCount looks up the child named Path plus
			// the number, for example 2 gives Path2, and any other value picks a random child.
			if(waveData.PathNumber > PathsHolder.transform.childCount || waveData.PathNumber < 1)
            {
                // this should only be for Test {Path1, Path2}
                pathObject = PathsHolder.transform.GetChild(Random.Range(0, PathsHolder.transform.childCount)).gameObject;
            } else
            {
                pathObject = PathsHolder.transform.Find("Path" + waveData.PathNumber).gameObject;
            }
			selectedLane = pathObject.GetComponent<WaypointTrafficSystem>();
		}

		if (forcedWaypoint == false)
		{
			returnInfo.LaneNumber = selectedLane.GetRandomIndex(waveData.WaveId);
			selectedLaneChildPaths = selectedLane.GetLaneWaypoints(waveData.WaveId, returnInfo.LaneNumber);
		}
		else
		{
			// Forced waypoints use the middle lane by halving and flooring, for example 5 lanes
			// gives lane 2. returnInfo.LaneNumber stays 0 in this case.
			selectedLaneChildPaths = selectedLane.GetLaneWaypoints(waveData.WaveId, Mathf.FloorToInt(waveData.NumberOfLanes / 2));
		}

		foreach(var waypoint in selectedLaneChildPaths)
		{
			newWaypoints.Add(waypoint.transform);
		}
		returnInfo.WaypointsList = newWaypoints;
		returnInfo.LinkInfo = selectedLane.linkInfo;
		return returnInfo;
	}
	#endregion
}
