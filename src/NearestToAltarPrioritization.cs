using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ITargetPrioritization of a ranged unit: of the live enemies in sight, the one furthest
/// along its path (the nearest to the altar), as the cave radar orders them.
/// </summary>
public class NearestToAltarPrioritization : MonoBehaviour, ITargetPrioritization
{
	public GameObject GetPriority(List<GameObject> enemiesInSight)
	{
		GameObject priority = null;
		float priorityCompletion = float.MinValue;
		foreach (GameObject enemy in enemiesInSight)
		{
			if (enemy == null || !enemy.activeSelf || enemy.GetComponent<Health>().IsDead())
			{
				continue;
			}

			WayPoints wayPoints = enemy.GetComponent<WayPoints>();
			float completion = wayPoints != null ? wayPoints.WayPointCompletionPercentage : 0f;
			if (completion > priorityCompletion)
			{
				priority = enemy;
				priorityCompletion = completion;
			}
		}

		return priority;
	}
}
