using System;
using UnityEngine;

// Moves its object along a quadratic Bezier curve from StartPoint through the pull of ControlPoint
// to EndPoint. Refresh starts the curve (set the points after it); BezierTimeScale is the share of
// the curve covered per second. While WorldRect has a size, the position is kept inside it.
// OnCurveCompleted is called when the end is reached.
public class BezierCurve : MonoBehaviour
{
	public Vector3 StartPoint;
	public Vector3 ControlPoint;
	public Vector3 EndPoint;
	public float BezierTimeScale = 1f;
	public Rect WorldRect;

	public Action<BezierCurve> OnCurveCompleted;

	private float progress;
	private bool moving;

	public void Refresh()
	{
		progress = 0f;
		moving = true;
	}

	private Vector3 PointAt(float t)
	{
		float u = 1f - t;
		return u * u * StartPoint + 2f * u * t * ControlPoint + t * t * EndPoint;
	}

	private void Update()
	{
		if (!moving)
		{
			return;
		}
		progress = Mathf.Min(1f, progress + BezierTimeScale * Time.deltaTime);
		Vector3 position = PointAt(progress);
		if (WorldRect.width > 0f && WorldRect.height > 0f)
		{
			position.x = Mathf.Clamp(position.x, WorldRect.xMin, WorldRect.xMax);
			position.y = Mathf.Clamp(position.y, WorldRect.yMin, WorldRect.yMax);
		}
		transform.position = position;
		if (progress >= 1f)
		{
			moving = false;
			if (OnCurveCompleted != null)
			{
				OnCurveCompleted(this);
			}
		}
	}
}
