// Stand-in for tk2dButton (tk2d's older button): a finger that goes down on its collider raises ButtonDownEvent, and on lifting ButtonPressedEvent (if still over it) and ButtonUpEvent.
using System;
using System.Linq;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public Camera viewCamera;

	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	private bool pressed;
	private int fingerId;

	private void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (!pressed && touch.phase == TouchPhase.Began && IsOver(touch.position))
			{
				pressed = true;
				fingerId = touch.fingerId;
				if (ButtonDownEvent != null)
				{
					ButtonDownEvent(this);
				}
			}
			else if (pressed && touch.fingerId == fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
			{
				pressed = false;
				if (touch.phase == TouchPhase.Ended && IsOver(touch.position) && ButtonPressedEvent != null)
				{
					ButtonPressedEvent(this);
				}
				if (ButtonUpEvent != null)
				{
					ButtonUpEvent(this);
				}
			}
		}
	}

	private bool IsOver(Vector2 position)
	{
		Camera camera = viewCamera;
		if (camera == null)
		{
			camera = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << gameObject.layer)) != 0) ?? Camera.main;
		}
		if (camera == null)
		{
			return false;
		}
		Ray ray = camera.ScreenPointToRay(new Vector3(position.x, position.y, 0));
		return Physics.RaycastAll(ray).Any(hit => hit.collider != null && hit.collider.gameObject == gameObject);
	}
}
