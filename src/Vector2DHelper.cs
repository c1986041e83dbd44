using UnityEngine;

// Geometry in the xy plane (the game is drawn in xy; z is draw order).
public static class Vector2DHelper
{
	public static float DistanceBetwenPoints(Vector2 a, Vector2 b)
	{
		return Vector2.Distance(a, b);
	}

	public static bool Is2DLocationNear(Vector2 a, Vector2 b, float distance)
	{
		return Vector2.Distance(a, b) <= distance;
	}

	// Each component of a within tolerance of b's.
	public static bool IsApproximatelyEqual(Vector2 a, Vector2 b, float tolerance)
	{
		return Mathf.Abs(a.x - b.x) <= tolerance && Mathf.Abs(a.y - b.y) <= tolerance;
	}

	// Angle of the line from start to end in degrees, counterclockwise from +x (-180 to 180).
	public static float AngleFromPointToPoint(Vector2 start, Vector2 end)
	{
		return Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg;
	}

	// The point that distance along the line from start toward end.
	public static Vector2 PointInLine(Vector2 start, Vector2 end, float distance)
	{
		return PointFromStartOfLine(start, end, distance);
	}

	public static Vector2 PointFromStartOfLine(Vector2 start, Vector2 end, float distance)
	{
		Vector2 direction = VectorDirection(start, end);
		return start + direction * distance;
	}

	// The point on the circle at the angle (radians, counterclockwise from +x).
	public static Vector2 PointInCircle(float radius, float angle, Vector2 center)
	{
		return new Vector2(center.x + radius * Mathf.Cos(angle), center.y + radius * Mathf.Sin(angle));
	}

	public static bool PointIsInsideCircle(Vector2 point, Vector2 center, float radius)
	{
		return Vector2.Distance(point, center) <= radius;
	}

	public static Vector2 DisplacementVector(Vector2 start, Vector2 end)
	{
		return end - start;
	}

	public static Vector2 NormalizeVector(Vector2 vector, float length)
	{
		return length > 0f ? vector / length : Vector2.zero;
	}

	// Unit vector from start toward end (zero when they meet).
	public static Vector2 VectorDirection(Vector2 start, Vector2 end)
	{
		return NormalizeVector(end - start, Vector2.Distance(start, end));
	}

	public static Vector2 VelocityVector(Vector2 direction, float speed)
	{
		return direction * speed;
	}

	public static Vector2 PositionAtGivenTime(Vector2 start, Vector2 velocity, float time)
	{
		return start + velocity * time;
	}

	public static float TimeFromPointToPointGivenSpeed(Vector2 start, Vector2 end, float speed)
	{
		return Vector2.Distance(start, end) / speed;
	}

	// Where a catcher at catcher moving at catcherSpeed first meets a target that goes from
	// chaseStart straight to chaseEnd at chaseSpeed. False when it cannot meet it on that leg; the
	// position is then the end of the leg.
	public static bool Interception(Vector2 chaseStart, Vector2 catcher, Vector2 chaseEnd, float chaseSpeed, float catcherSpeed, out Vector2 position)
	{
		float legLength = Vector2.Distance(chaseStart, chaseEnd);
		if (chaseSpeed <= 0f || legLength <= 0f)
		{
			position = chaseStart;
			return catcherSpeed > 0f;
		}
		Vector2 velocity = VectorDirection(chaseStart, chaseEnd) * chaseSpeed;
		Vector2 offset = chaseStart - catcher;
		// |offset + velocity t| = catcherSpeed t, a quadratic in t.
		float a = Vector2.Dot(velocity, velocity) - catcherSpeed * catcherSpeed;
		float b = 2f * Vector2.Dot(offset, velocity);
		float c = Vector2.Dot(offset, offset);
		float time = -1f;
		if (c <= 1e-6f)
		{
			time = 0f;
		}
		else if (Mathf.Abs(a) < 1e-6f)
		{
			if (Mathf.Abs(b) > 1e-6f)
			{
				time = -c / b;
			}
		}
		else
		{
			float discriminant = b * b - 4f * a * c;
			if (discriminant >= 0f)
			{
				float root = Mathf.Sqrt(discriminant);
				float t1 = (-b - root) / (2f * a);
				float t2 = (-b + root) / (2f * a);
				float first = Mathf.Min(t1, t2);
				float second = Mathf.Max(t1, t2);
				time = first >= 0f ? first : second;
			}
		}
		if (time < 0f || time > legLength / chaseSpeed)
		{
			position = chaseEnd;
			return false;
		}
		position = chaseStart + velocity * time;
		return true;
	}
}
