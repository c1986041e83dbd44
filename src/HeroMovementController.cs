using System;
using UnityEngine;

/// <summary>
/// Walks the hero in a straight line to TargetLocation at speed units a second, in x and y only
/// (z is left to the draw order). Setting a target or calling Move starts the walk; arriving
/// stops it and raises OnReachedDestination.
/// </summary>
public class HeroMovementController : MonoBehaviour
{
	public float speed = 100f;
	public bool showLocationMarker = true;

	/// <summary>
	/// Optional marker shown at the target while the hero walks there.
	/// </summary>
	public GameObject locationMarker;

	public Action<Direction> OnChangedDirection;
	public Action OnReachedDestination;

	private Vector3 targetLocation;
	private Direction direction = Direction.South;
	private bool isMoving;

	public Vector3 TargetLocation
	{
		get { return targetLocation; }
		set
		{
			targetLocation = value;
			Move();
		}
	}

	public Direction Direction
	{
		get { return direction; }
	}

	public void Move()
	{
		isMoving = true;
		UpdateDirection();
		UpdateLocationMarker();
	}

	public void Stop()
	{
		isMoving = false;
		UpdateLocationMarker();
	}

	void Update()
	{
		if (!isMoving)
		{
			return;
		}

		Vector3 position = transform.position;
		Vector2 offset = new Vector2(targetLocation.x - position.x, targetLocation.y - position.y);
		float step = speed * Time.deltaTime;

		if (offset.magnitude <= step)
		{
			transform.position = new Vector3(targetLocation.x, targetLocation.y, position.z);
			isMoving = false;
			UpdateLocationMarker();

			if (OnReachedDestination != null)
			{
				OnReachedDestination();
			}
			return;
		}

		offset = offset.normalized * step;
		transform.position = new Vector3(position.x + offset.x, position.y + offset.y, position.z);
	}

	/// <summary>
	/// Raises OnChangedDirection only when the side the target lies on changes.
	/// </summary>
	private void UpdateDirection()
	{
		if (Vector2DHelper.Is2DLocationNear(transform.position, targetLocation, 0.01f))
		{
			return;
		}

		Direction newDirection = ObjectDirectionHelper.GetDirection(transform.position, targetLocation);
		if (newDirection != direction)
		{
			direction = newDirection;

			if (OnChangedDirection != null)
			{
				OnChangedDirection(direction);
			}
		}
	}

	private void UpdateLocationMarker()
	{
		if (locationMarker == null)
		{
			return;
		}

		bool show = isMoving && showLocationMarker;
		if (show)
		{
			Vector3 markerPosition = locationMarker.transform.position;
			locationMarker.transform.position = new Vector3(targetLocation.x, targetLocation.y, markerPosition.z);
		}
		locationMarker.SetActive(show);
	}
}
