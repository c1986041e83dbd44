/*
 * Places attackers on a circle of battleRadius around this monster, split into a left group and a
 * right group. GetNextPosition gets the enemy count from MonsterMeleeCombat and steps angles from
 * the monster's facing. It sorts each circle point by side and trims the flocks to objects still
 * engaged or following. It then adds the caller to the smaller group and picks a point no member
 * stands on. RemoveFromFlock either hands the object to OnRemoveFromFlock, when that is set, or
 * drops it from both lists itself.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


[RequireComponent(typeof(MonsterMeleeCombat))]

public class FlockingSystem : UnityEngine.MonoBehaviour {
	public float battleRadius;
	private MonsterMeleeCombat combatController;
	private MonsterMeleeStateController stateController;
	private List<GameObject> leftFlock;
	private List<GameObject> rightFlock;
	public Action<GameObject> OnRemoveFromFlock;
	
	private void Start() {
		leftFlock = new List<GameObject>();
		rightFlock = new List<GameObject>();
		combatController = GetComponent<MonsterMeleeCombat>();
		stateController = GetComponent<MonsterMeleeStateController>();
	}
	
	public void RemoveFromFlock(GameObject obj) {
		// When a handler is attached, it replaces local removal and the lists are left as they
		// are.
		if (OnRemoveFromFlock != null) {
			OnRemoveFromFlock(obj);
		}else {
			if (leftFlock.Contains(obj)) {
				leftFlock.Remove(obj);
			}
			
			if (rightFlock.Contains(obj)) {
				rightFlock.Remove(obj);
			}
		}
	}
	
	public Vector2 GetNextPosition(GameObject obj) {
		int enemyCount = combatController.EnemyCount();
		float startAngle;
		
		switch(stateController.currentDirection) {
		case Direction.East:
			// East starts the walk at 2π, and every other facing starts at π.
			startAngle = Mathf.PI * 2;
			break;
			
		case Direction.West:
			startAngle = Mathf.PI;
			break;
		
		default:
			startAngle = Mathf.PI;
			break;
		}
		
		// The step is π/(n+1). For example, 4 enemies give a step of π/5.
		float angleIncrementor = AngleIncrementor(enemyCount);
		Vector2 battlePosition = transform.position;
		List<Vector2> leftSideAreas = new List<Vector2>();
		List<Vector2> rightSideAreas = new List<Vector2>();
		List<float> usedPositions = new List<float>();
		
		for (int i = 0; i < enemyCount; i++) {
			// Each call continues from the previous angle and skips angles already used or with
			// |tan| > 1. With 4 enemies from π the walk picks π, then 6π/5; it rejects 7π/5 and
			// 8π/5, picks 9π/5, and then 2π.
			startAngle = NextAngle(startAngle, angleIncrementor, usedPositions);
			usedPositions.Add(startAngle);
			Vector2 pointInCircle = Vector2DHelper.PointInCircle(battleRadius, startAngle, battlePosition);
			
			// The side is chosen by x relative to the monster; a point exactly level with it goes
			// right.
			if (pointInCircle.x < battlePosition.x) {
				leftSideAreas.Add(pointInCircle);
			}else {
				rightSideAreas.Add(pointInCircle);
			}
		}
		
		// Trims the flocks to live attackers before the caller's own membership is reset.
		CleanFlock();
		
		// The caller leaves both lists so that a repeated request assigns it again instead of
		// counting it twice.
		if (leftFlock.Contains(obj)) {
			leftFlock.Remove(obj);
		}
		
		if (rightFlock.Contains(obj)) {
			rightFlock.Remove(obj);
		}
		
		Vector2 availablePoint = Vector2.zero;
		
		// With both flocks empty, the first attacker takes the side the monster faces (East goes
		// right, anything else goes left), at a random point on that side.
		if (leftFlock.Count == 0 && rightFlock.Count == 0) {
			switch(stateController.currentDirection) {
			case Direction.East:
				rightFlock.Add(obj);
				availablePoint = rightSideAreas[UnityEngine.Random.Range(0, rightSideAreas.Count - 1)];
				break;
				
			case Direction.West:
				leftFlock.Add(obj);
				availablePoint = leftSideAreas[UnityEngine.Random.Range(0, leftSideAreas.Count - 1)];
				break;
				
			default:
				leftFlock.Add(obj);
				availablePoint = leftSideAreas[UnityEngine.Random.Range(0, leftSideAreas.Count - 1)];
				break;
			}
		}else {
			// Otherwise the caller joins the smaller side, and a tie goes right. The taken points
			// are read before the caller is added, so its own position is not counted.
			if (leftFlock.Count < rightFlock.Count) {
				List<Vector2> takenLeftSideAreas = GetTakenPoints(leftFlock);
				leftFlock.Add(obj);
				availablePoint = GetAvailablePoint(leftSideAreas, takenLeftSideAreas);
			}else {
				List<Vector2> takenRightSideAreas = GetTakenPoints(rightFlock);
				rightFlock.Add(obj);
				availablePoint = GetAvailablePoint(rightSideAreas, takenRightSideAreas);
			}
		}
	
		return availablePoint;
	}
	
	public List<Vector2> GetTakenPoints(List<GameObject> gos) {
		List<Vector2> allPoints = new List<Vector2>();

		foreach (GameObject obj in gos) {
			// Uses the members' current positions, not slots assigned to them earlier.
			allPoints.Add(obj.transform.position);
		}
		
		return allPoints;
	}
	
	
	Vector2 GetAvailablePoint(List<Vector2> points, List<Vector2> takenPoints) {
		
		// A slot counts as taken only when a member's current position equals it.
		IEnumerable<Vector2> results = from point in points
			where !takenPoints.Contains(point)
			select point;
		
		List<Vector2> availablePoints = results.ToList<Vector2>();
		
		// When every slot is occupied, one of the occupied positions is returned, so attackers may
		// share a spot.
		if (availablePoints.Count == 0) {
			return takenPoints[UnityEngine.Random.Range(0, takenPoints.Count - 1)];
		}else {
			return availablePoints[UnityEngine.Random.Range(0, availablePoints.Count - 1)];
		}
	}
	
	void CleanFlock() {
		CleanNullObjects(leftFlock);
		CleanNullObjects(rightFlock);
		
		List<GameObject> leftRemove = new List<GameObject>();
		// Iterates over a copy because removing from a list inside its own foreach throws.
		leftRemove.AddRange(leftFlock);
		
		foreach (GameObject go in leftRemove) {
			// A member stays only while the combat controller lists it as engaged in melee or
			// following.
			if (!combatController.engagedMeleeEnemies.Contains(go) 
				&& !combatController.followingEnemies.Contains(go)) {
				leftFlock.Remove(go);
			}
		}
		
		List<GameObject> rightRemove = new List<GameObject>();
		rightRemove.AddRange(rightFlock);
		
		foreach (GameObject go in rightRemove) {
			if (!combatController.engagedMeleeEnemies.Contains(go) 
				&& !combatController.followingEnemies.Contains(go)) {
				rightFlock.Remove(go);
			}
		}
	}
	
	void CleanNullObjects(List<GameObject> list) {
		list.RemoveAll(delegate( GameObject item) {
			// Unity's overloaded == also treats destroyed objects as null, so they are removed
			// too.
			return item == null;
		});
	}
	
	float NextAngle(float currentAngle, float angleIncrementor, List<float> usedAngle) {
		while (!IsAngleValid(currentAngle, usedAngle)) {
			currentAngle += angleIncrementor;
		}
		
		return currentAngle;
	}
	
	bool IsAngleValid(float angle, List<float> usedAngle) {
		if (usedAngle.Contains(angle)) {
			return false;
		}
		
		return Mathf.Abs(Mathf.Tan(angle)) <= 1;
	}
	
	float AngleIncrementor(int elementCount) {
		return Mathf.PI / (1 + elementCount);
	}
	
}
