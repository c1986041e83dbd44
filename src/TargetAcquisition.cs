/*
 * Keeps a list of enemies reported by Radar and picks one target, announced through
 * OnTargetAcquired, OnTargetChosen and OnTargetLost. Automatic picks take the enemy furthest along
 * its waypoints. IsHoming keeps an existing target, and didChooseTarget locks one chosen via the
 * touched-down event. Refresh clears everything and asks the radar to search, whose results return
 * through OnFoundEnemiesInArea.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

[RequireComponent(typeof(Radar))]
public class TargetAcquisition : MonoBehaviour
{	
	private Radar radar;

	List<GameObject> listOfEnemies = new List<GameObject>();
	
	[SerializeField]
	private float attackRadius;
	public bool IsHoming;
	public bool KeepTargetingInRange;
	private bool didChooseTarget;
	private GameObject currentTarget;
	
	public Action<GameObject> OnTargetAcquired;
	public Action<GameObject> OnTargetChosen;
	public Action<GameObject> OnTargetLost;
	
	public float AttackRadius
	{
		get {return attackRadius; }
		set
		{
			attackRadius = value;
			// Also resizes the radar, so it needs Awake to have run.
			radar.Radius = attackRadius;
		}
	}
	
	private void Awake ()
	{
		radar = GetComponent<Radar>();
	}
	
	private void OnEnable ()
	{
		radar.enabled = true;
		
		radar.OnObjectEnter += OnEnemyEnter;
		radar.OnObjectStay += OnEnemyStay;
		radar.OnObjectExit += OnEnemyExit;
		radar.OnFoundObjectsWithinRadius += OnFoundEnemiesInArea;
		
		Messenger<GameObject>.AddListener("EventObjectHasDied", OnEnemyDied);
		Messenger<GameObject>.AddListener("EventMonsterHasReachedEndWaypoint", OnEnemyReachedAltar);
		Messenger<GameObject>.AddListener("EventMonsterTouchedDownTrue", OnEnemyTouchedDownTrue);
	}
	
	private void OnDisable ()
	{
		radar.enabled = false;
		
		// Targets are dropped here without raising OnTargetLost.
		currentTarget = null;
		listOfEnemies.Clear();
		
		radar.OnObjectEnter -= OnEnemyEnter;
		radar.OnObjectStay -= OnEnemyStay;
		radar.OnObjectExit -= OnEnemyExit;
		radar.OnFoundObjectsWithinRadius -= OnFoundEnemiesInArea;

		Messenger<GameObject>.RemoveListener("EventObjectHasDied", OnEnemyDied);
		Messenger<GameObject>.RemoveListener("EventMonsterHasReachedEndWaypoint", OnEnemyReachedAltar);
		Messenger<GameObject>.RemoveListener("EventMonsterTouchedDownTrue", OnEnemyTouchedDownTrue);
	}
	
	public void Refresh()
	{
		currentTarget = null;
		listOfEnemies.Clear();
		radar.SearchForEnemies();
	}
	
	private void OnEnemyEnter(GameObject enemy)
	{
		if (AddEnemy(enemy))
		{
			UpdateTarget();
		}
	}
	
	private void OnEnemyStay(GameObject enemy)
	{
		if (AddEnemy(enemy))
		{
			UpdateTarget ();
		}
	}
	
	private void OnEnemyExit(GameObject enemy)
	{
		RemoveEnemy(enemy);
	}
	
	private void OnFoundEnemiesInArea(List<GameObject> enemyList)
	{
		foreach (GameObject enemy in enemyList) 
		{
			AddEnemy (enemy);
		}
		
		UpdateTarget();
	}
	
	/// <summary>
	/// Returns true only for a newly added enemy, so enter and stay events re-evaluate the target
	/// only then.
	/// </summary>
	private bool AddEnemy(GameObject enemy)
	{
		CleanForDeadEnemies();
		if (!listOfEnemies.Contains(enemy))
		{
			listOfEnemies.Add(enemy);
			return true;
		}
		return false;
	}
	
	private void RemoveEnemy(GameObject enemy)
	{
		CleanForDeadEnemies();
		if (listOfEnemies.Contains(enemy))
		{
			listOfEnemies.Remove (enemy);
		}
		
		// The loss is reported even if the enemy was no longer in the list.
		if (currentTarget == enemy)
		{
			didChooseTarget = false;
			
			if (OnTargetLost != null)
			{
				OnTargetLost(enemy);
			}
			
			UpdateTarget();
		}
	}
	
	private void CleanForDeadEnemies()
	{
		// Null entries, which include destroyed objects, are removed first so the following checks
		// do not call GetComponent on them. Each enemy needs a Health component.
		listOfEnemies.RemoveAll (item => item == null);
		listOfEnemies.RemoveAll (item => item.GetComponent<Health>().IsDead());
		listOfEnemies.RemoveAll (item => !item.activeSelf);
	}
	
	private void UpdateTarget()
	{
		if (currentTarget != null && IsHoming) 
		{
			return;
		}

		// A target chosen through the touched-down event stays until it is lost, dies or reaches
		// the end waypoint.
		if (currentTarget != null && didChooseTarget) 
		{
			return;
		}
		
		GameObject priorityTarget = GetPriorityTarget();
		
		// OnTargetAcquired fires only on a change; an empty list clears the target silently.
		if (priorityTarget != null && currentTarget != priorityTarget) 
		{
			currentTarget = priorityTarget;
			if (OnTargetAcquired != null)
			{
				OnTargetAcquired(currentTarget);
			}

		} else if (priorityTarget == null) 
		{
			currentTarget = null;
		}
	}
	
	private GameObject GetPriorityTarget()
	{
		CleanForDeadEnemies();
		
		// Sorts ascending by completion, so Last is the most advanced enemy. For example, 0.2, 0.9
		// and 0.5 sort to 0.2, 0.5, 0.9, and the 0.9 enemy is returned. Each enemy needs
		// WayPoints.
		listOfEnemies.Sort (delegate (GameObject x, GameObject y) {
			WayPoints xWayPoints = x.GetComponent<WayPoints>();
			WayPoints yWayPoints = y.GetComponent<WayPoints>();
			
			return xWayPoints.WayPointCompletionPercentage.CompareTo(yWayPoints.WayPointCompletionPercentage);
		});
		
		if (listOfEnemies.Count > 0)
		{
            return listOfEnemies.Last();
		}
		
		return null;
	}
	
	private void OnEnemyDied(GameObject deadEnemy)
	{
		// Only the current target's death is handled here; other dead enemies are pruned later by
		// CleanForDeadEnemies.
		if (currentTarget == deadEnemy)
		{
			didChooseTarget = false;
			RemoveEnemy(deadEnemy);
		}
	}
	
	private void OnEnemyReachedAltar(GameObject enemy)
	{
		if (currentTarget == enemy) 
		{
			didChooseTarget = false;
			RemoveEnemy(enemy);
		}
	}
	
	private void OnEnemyTouchedDownTrue(GameObject enemy)
	{
		// Enemies with tags the radar does not detect are ignored.
		if (!radar.detectTags.Contains(enemy.tag))
		{
			return;
		}

		if (currentTarget != enemy)
		{
			// With KeepTargetingInRange, a chosen enemy must already be in the list. Re-choosing
			// the current target does nothing.
			if (KeepTargetingInRange && !listOfEnemies.Contains(enemy))
			{
				return;
			}

			didChooseTarget = true;
			currentTarget = enemy;
			
			if (OnTargetChosen != null)
			{
				OnTargetChosen(currentTarget);
			}
		}
	}
}
