using System;
using UnityEngine;

// Keeps the camera (this object, with the Camera on it or below it) over the map: MoveCamera
// centres it on a point, and it is held inside WorldRect (when set) so the view never shows past
// the map's edges. PanEnabled says whether the player may pan; OnPanValueChanged tells of changes.
public class CameraPanController : MonoBehaviour
{
	[SerializeField]
	private bool panEnabled = true;

	public Rect WorldRect;

	public Action<bool> OnPanValueChanged;

	private Camera viewCamera;
	private float unzoomedSize;

	public bool PanEnabled
	{
		get { return panEnabled; }
		set
		{
			if (panEnabled != value)
			{
				panEnabled = value;
				if (OnPanValueChanged != null)
				{
					OnPanValueChanged(panEnabled);
				}
			}
		}
	}

	private void Awake()
	{
		viewCamera = GetComponentInChildren<Camera>();
		if (viewCamera != null)
		{
			unzoomedSize = viewCamera.orthographicSize;
		}
	}

	public void MoveCamera(Vector3 target)
	{
		Vector3 position = transform.position;
		position.x = target.x;
		position.y = target.y;
		transform.position = Clamp(position);
	}

	// How far the camera is zoomed in: 0 at the size it started with, towards 1 as the view
	// shrinks to nothing.
	public float GetPercentageOfZoom()
	{
		if (viewCamera == null || unzoomedSize <= 0f)
		{
			return 0f;
		}
		return Mathf.Clamp01(1f - viewCamera.orthographicSize / unzoomedSize);
	}

	private void LateUpdate()
	{
		transform.position = Clamp(transform.position);
	}

	private Vector3 Clamp(Vector3 position)
	{
		if (WorldRect.width <= 0f || WorldRect.height <= 0f || viewCamera == null)
		{
			return position;
		}
		float halfHeight = viewCamera.orthographicSize;
		float halfWidth = halfHeight * Screen.width / Screen.height;
		position.x = ClampAxis(position.x, WorldRect.xMin + halfWidth, WorldRect.xMax - halfWidth);
		position.y = ClampAxis(position.y, WorldRect.yMin + halfHeight, WorldRect.yMax - halfHeight);
		return position;
	}

	// A map narrower than the view keeps the view at its middle.
	private static float ClampAxis(float value, float min, float max)
	{
		return min > max ? (min + max) * 0.5f : Mathf.Clamp(value, min, max);
	}
}
