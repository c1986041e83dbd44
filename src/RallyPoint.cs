using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rally marker of a cave (a child of its UnitRallyHandler). Its children are the formation
/// slots the units stand on: a formation lays them out around the marker, and the path finders
/// move the marker onto a path tile inside the cave's rally circle. Slots are made as needed and
/// kept, so a unit keeps its slot when the formation changes.
/// </summary>
public class RallyPoint : MonoBehaviour
{
	public const int MIN_UNIT_IN_FORMATION = 1;
	public const int MAX_UNIT_IN_FORMATION = 5;

	public float formationSpacing = 20f;
	public float randomOffset = 5f;

	private List<GameObject> slots = new List<GameObject>();

	/// <summary>
	/// One slot on the marker, or count slots on a circle around it, the first straight above.
	/// </summary>
	public GameObject[] DefaultFormation(int count)
	{
		while (slots.Count < count)
		{
			GameObject slot = new GameObject("FormationSlot" + slots.Count);
			slot.transform.parent = transform;
			slots.Add(slot);
		}

		GameObject[] formation = slots.GetRange(0, count).ToArray();
		for (int i = 0; i < count; i++)
		{
			Vector2 offset = count == 1 ? Vector2.zero : Vector2DHelper.PointInCircle(formationSpacing, Mathf.PI / 2 + i * 2 * Mathf.PI / count, Vector2.zero);
			formation[i].transform.localPosition = new Vector3(offset.x, offset.y, 0f);
		}

		return formation;
	}

	/// <summary>
	/// The default formation with each slot moved by up to randomOffset in x and y.
	/// </summary>
	public GameObject[] RandomFormation(int count)
	{
		GameObject[] formation = DefaultFormation(count);
		foreach (GameObject slot in formation)
		{
			slot.transform.localPosition += new Vector3(Random.Range(-randomOffset, randomOffset), Random.Range(-randomOffset, randomOffset), 0f);
		}

		return formation;
	}

	/// <summary>
	/// Puts the marker on the path tile of the rally circle that monsters come to first: the one
	/// farthest from the food altar, or the one nearest the circle's centre without an altar. With
	/// no path tile in the circle the marker stays.
	/// </summary>
	public void FindEarliestPath(GameObject cave)
	{
		UnitRallyHandler handler = cave.GetComponent<UnitRallyHandler>();
		List<GameObject> paths = PathsInRallyCircle(handler);
		if (paths.Count == 0)
		{
			return;
		}

		FoodAltarController altar = FindObjectOfType(typeof(FoodAltarController)) as FoodAltarController;
		Vector2 center = RallyCenter(handler);
		GameObject earliest = paths[0];
		foreach (GameObject path in paths)
		{
			if (altar != null)
			{
				if (Vector2.Distance(path.transform.position, altar.transform.position) > Vector2.Distance(earliest.transform.position, altar.transform.position))
				{
					earliest = path;
				}
			}
			else if (Vector2.Distance(path.transform.position, center) < Vector2.Distance(earliest.transform.position, center))
			{
				earliest = path;
			}
		}

		MoveTo(earliest.transform.position);
	}

	/// <summary>
	/// Puts the marker on the path tile of the rally circle nearest the enemy, or on the enemy's side
	/// of the circle when no path tile lies in it.
	/// </summary>
	public void FindPathWithEnemy(GameObject enemy)
	{
		UnitRallyHandler handler = GetComponentInParent<UnitRallyHandler>();
		Vector2 center = RallyCenter(handler);
		Vector2 target = enemy.transform.position;
		if (!Vector2DHelper.PointIsInsideCircle(target, center, handler.rallyRadius))
		{
			target = Vector2DHelper.PointFromStartOfLine(center, target, handler.rallyRadius);
		}

		GameObject nearest = null;
		foreach (GameObject path in PathsInRallyCircle(handler))
		{
			if (nearest == null || Vector2.Distance(path.transform.position, target) < Vector2.Distance(nearest.transform.position, target))
			{
				nearest = path;
			}
		}

		MoveTo(nearest != null ? (Vector2)nearest.transform.position : target);
	}

	private Vector2 RallyCenter(UnitRallyHandler handler)
	{
		return handler.transform.position + new Vector3(0f, handler.rallyRadiusYOffset, 0f);
	}

	private List<GameObject> PathsInRallyCircle(UnitRallyHandler handler)
	{
		Vector2 center = RallyCenter(handler);
		List<GameObject> paths = new List<GameObject>();
		foreach (GameObject path in GameObject.FindGameObjectsWithTag(handler.pathTag))
		{
			if (Vector2DHelper.PointIsInsideCircle(path.transform.position, center, handler.rallyRadius))
			{
				paths.Add(path);
			}
		}

		return paths;
	}

	private void MoveTo(Vector2 position)
	{
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}
}
