/*
 * Tracks an object's progress along an ordered list of waypoint transforms, using a cursor that
 * starts at -1, moves forward with NextWayPoint and moves back through a parallel list of previous
 * waypoints. Start stores the path length of the waypoint list once. WayPointCompletionPercentage
 * divides the distance covered so far by that stored total. Both lists are created lazily by their
 * properties. Reset empties them and rewinds the cursor but keeps the stored total.
 */
using UnityEngine;
using System.Linq;

using System.Collections.Generic;

public class WayPoints : MonoBehaviour {

	private float totalDistancetoTravel;
	private float wayPointCompletionPercentage;

	List<Transform> listOfWayPoints;
	List<Transform> listOfPreviousWayPoints;

	private int currentWaypointIndex = -1;
	private int laneNumber;
	private int activePathNumber;

	private WaypointLinkInfo[] pathLinkInfo;
	private WaypointLinkInfo[] previousPathLinkInfo;
	private WaypointLinkInfo linkInfo;

	public List<Transform> ListOfWayPoints {

		get {
			if(listOfWayPoints == null) {
				listOfWayPoints = new List<Transform>();
			}
			return listOfWayPoints;
		}

		set {
			listOfWayPoints = value;
		}
	}

	public List<Transform> ListOfPreviousWayPoints {
		
		get {
			if(listOfPreviousWayPoints == null) {
				listOfPreviousWayPoints = new List<Transform>();
			}
			return listOfPreviousWayPoints;
		}
		
		set {
			listOfPreviousWayPoints = value;
		}
	}

	public int LaneNumber {

		get {
			return laneNumber;
		}

		set {
			laneNumber = value;
		}
	}
	
	public int ActivePathNumber {
		
		get {
			return activePathNumber;
		}
		
		set {
			activePathNumber = value;
		}
	}

	public WaypointLinkInfo[] PathLinkInfo {

		get {
			return pathLinkInfo;
		}

		set {
			pathLinkInfo = value;
		}
	}

	public WaypointLinkInfo[] PreviousPathLinkInfo {
		
		get {
			return previousPathLinkInfo;
		}
		
		set {
			previousPathLinkInfo = value;
		}
	}

	public WaypointLinkInfo LinkInfo {
		
		get {
			return linkInfo;
		}
		
		set {
			linkInfo = value;
		}
	}

	public int CurrentWayPointIndex {

		get {
			return currentWaypointIndex;
		}
	}

	public float WayPointCompletionPercentage {
		
		get {
			return ComputeWayPointCompletionPercentage();
		}
	}

	void Start() {
		// Measured only once, so waypoints added after Start never count toward the total used by
		// the completion ratio.
		totalDistancetoTravel = ComputeTotalDistanceToTravel();
	}

	public Transform CurrentWayPoint() {
		if(currentWaypointIndex < ListOfWayPoints.Count) {
			return ListOfWayPoints[currentWaypointIndex];
		}

		return null;
	} 

	public Transform NextWayPoint() {
		currentWaypointIndex++;
		if(currentWaypointIndex < ListOfWayPoints.Count) {
			return ListOfWayPoints[currentWaypointIndex];
		}
		return null;
	}

	public Transform PreviousWayPoint() {

		// The post-decrement compares the old index with LinkInfo.index and then reads the
		// previous list at the lowered index: with index 5 and LinkInfo.index 3 it returns
		// ListOfPreviousWayPoints[4]. Otherwise the cursor jumps to linkedIndex - 2 and null is
		// returned.
		if(currentWaypointIndex-- >= LinkInfo.index) {
			return ListOfPreviousWayPoints[currentWaypointIndex];
		} else {
			currentWaypointIndex = LinkInfo.linkedIndex - 2;
			return null;
		}
	}

	public Transform UpdatedCurrentWayPoint() {
		if(currentWaypointIndex < ListOfWayPoints.Count) {
			return ListOfWayPoints[currentWaypointIndex];
		}
		
		return null;
	} 

	public Transform GetWaypoint(int index) {
		if(index < ListOfWayPoints.Count) {
			return ListOfWayPoints[index];
		}
		
		return null;
	}

	public void Reset() {
		ListOfWayPoints.Clear();
		ListOfPreviousWayPoints.Clear();
		currentWaypointIndex = -1;
	}

	private float ComputeWayPointCompletionPercentage() {
		// Returns a fraction, not a percent: 30 units covered of a 120-unit total gives 0.25.
		return ComputeDistanceTraveled() / totalDistancetoTravel;
	}

	private float ComputeTotalDistanceToTravel() {
		return ComputeDistanceOfWayPoints(ListOfWayPoints);
	}

	private float ComputeDistanceTraveled() {

		List<Transform> wayPointsToEval = new List<Transform>();

		// Collects waypoints 0 through the current one inclusive, and only while the cursor is
		// within the list.
		for(int i = 0; i <= currentWaypointIndex && currentWaypointIndex < ListOfWayPoints.Count; i++) {
			wayPointsToEval.Add(ListOfWayPoints[i]);
		}

		float distance = ComputeDistanceOfWayPoints(wayPointsToEval);
		
		if(currentWaypointIndex < ListOfWayPoints.Count && transform != null) {
			// When the cursor is -1 the indexing throws, and the catch leaves distance at the
			// summed value.
			try {
				Transform currentWaypoint = ListOfWayPoints[currentWaypointIndex];
				
				// The summed path runs all the way to the current waypoint, so the remaining 2D
				// gap is taken off. For points at x = 0, 10 and 20, cursor 2 and the object at x =
				// 16, the result is 20 - 4 = 16.
				float distanceLeftOnNearestPath = Vector2.Distance(transform.position, currentWaypoint.position);
				distance -= distanceLeftOnNearestPath;
			} catch {}
		}
		return distance;
	}

	private float ComputeDistanceOfWayPoints(List<Transform> wayPoints) {

		// Removes null or destroyed entries in place, which shifts the indices of the stored list
		// when that list is passed.
		CleanNullObjects(wayPoints);

		if(wayPoints.Count <= 1) {
			return 0.0f;
		}

		float distance = 0.0f;
		Transform previousPoint = wayPoints[0];

		foreach(var point in wayPoints.Skip(1)) {
			distance += Vector2.Distance(previousPoint.position, point.position);
			previousPoint = point;
		}
				
		return distance;
	}

	private void CleanNullObjects(List<Transform> list) {
		list.RemoveAll(item => item == null);
	}
}
