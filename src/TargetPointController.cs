using UnityEngine;

/// <summary>
/// Where on a monster projectiles aim, as an offset from its position for each direction a shot
/// travels in.
/// </summary>
public class TargetPointController : MonoBehaviour
{
	public Vector3 northTargetPoint;
	public Vector3 eastTargetPoint;
	public Vector3 westTargetPoint;
	public Vector3 southTargetPoint;

	public Vector3 GetTargetPointGivenDirection(Direction direction)
	{
		switch (direction)
		{
			case Direction.North:
				return northTargetPoint;
			case Direction.East:
				return eastTargetPoint;
			case Direction.West:
				return westTargetPoint;
			case Direction.South:
				return southTargetPoint;
			default:
				return Vector3.zero;
		}
	}
}
