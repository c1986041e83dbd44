using UnityEngine;

/// <summary>
/// Pans the level builder's camera (this object's Camera) with a finger dragged over the map while
/// panEnabled, the map following the finger, and keeps the view inside WorldRect. A finger that
/// goes down on something a camera above this one shows (the UI) does not pan.
/// </summary>
public class LevelBuilderCameraPanner : MonoBehaviour
{
	public bool panEnabled;
	public Rect WorldRect;

	private Camera viewCamera;
	private int fingerId = -1;
	private Vector2 lastPosition;

	private void Awake()
	{
		viewCamera = GetComponent<Camera>();
	}

	private void Update()
	{
		if (!panEnabled)
		{
			fingerId = -1;
			return;
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (fingerId == -1)
			{
				if (touch.phase == TouchPhase.Began && !IsOverUI(touch.position))
				{
					fingerId = touch.fingerId;
					lastPosition = touch.position;
				}
			}
			else if (touch.fingerId == fingerId)
			{
				Vector3 from = viewCamera.ScreenToWorldPoint(lastPosition);
				Vector3 to = viewCamera.ScreenToWorldPoint(touch.position);
				transform.position += new Vector3(from.x - to.x, from.y - to.y, 0);
				lastPosition = touch.position;

				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					fingerId = -1;
				}
			}
		}
	}

	private void LateUpdate()
	{
		transform.position = Clamp(transform.position);
	}

	private bool IsOverUI(Vector2 position)
	{
		RaycastHit hit;
		foreach (Camera camera in Camera.allCameras)
		{
			if (camera.depth > viewCamera.depth && Physics.Raycast(camera.ScreenPointToRay(position), out hit, Mathf.Infinity, camera.cullingMask))
			{
				return true;
			}
		}
		return false;
	}

	private Vector3 Clamp(Vector3 position)
	{
		if (WorldRect.width <= 0 || WorldRect.height <= 0)
		{
			return position;
		}
		float halfHeight = viewCamera.orthographicSize;
		float halfWidth = halfHeight * Screen.width / Screen.height;
		position.x = ClampAxis(position.x, WorldRect.xMin + halfWidth, WorldRect.xMax - halfWidth);
		position.y = ClampAxis(position.y, WorldRect.yMin + halfHeight, WorldRect.yMax - halfHeight);
		return position;
	}

	// A map smaller than the view keeps the view on its middle.
	private static float ClampAxis(float value, float min, float max)
	{
		return min > max ? (min + max) * 0.5f : Mathf.Clamp(value, min, max);
	}
}
