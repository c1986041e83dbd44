using UnityEngine;

public static class ObjectDirectionHelper
{
	// The side (North, East, South or West) that to lies on seen from from, by the larger of the x
	// and y differences; a tie counts as east or west.
	public static Direction GetDirection(Vector2 from, Vector2 to)
	{
		float dx = to.x - from.x;
		float dy = to.y - from.y;
		if (Mathf.Abs(dx) >= Mathf.Abs(dy))
		{
			return dx >= 0f ? Direction.East : Direction.West;
		}
		return dy > 0f ? Direction.North : Direction.South;
	}
}
