/*
 * Each Update serves one input source only: while any finger touches the screen, every touch goes
 * to the event for its phase and the mouse is ignored for that frame; otherwise mouse button 0
 * becomes down, drag and up events. lastMousePosition is the only state kept between frames, so a
 * drag is reported only when the pointer really moved.
 */
using System;
using UnityEngine;

// Hands the screen input of each frame to its listeners while enabled: every touch by its phase
// (OnTouchBegan/Moved/Stationary/Ended/Cancelled), and, when no finger is down, the mouse
// (EventMouseDown/Moved/Up, with the screen position).
public class ScreenInputDispatcher : MonoBehaviour
{
	public event Action<Touch> OnTouchBegan;
	public event Action<Touch> OnTouchMoved;
	public event Action<Touch> OnTouchStationary;
	public event Action<Touch> OnTouchEnded;
	public event Action<Touch> OnTouchCancelled;

	public event Action<Vector3> EventMouseDown;
	public event Action<Vector3> EventMouseMoved;
	public event Action<Vector3> EventMouseUp;

	private Vector3 lastMousePosition;

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				Dispatch(touch);
			}
			return;
		}

		Vector3 mousePosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			Raise(EventMouseDown, mousePosition);
		}
		else if (Input.GetMouseButton(0) && mousePosition != lastMousePosition)
		{
			Raise(EventMouseMoved, mousePosition);
		}
		// This is a separate if, not an else, so a press and release within one frame raise both
		// EventMouseDown and EventMouseUp.
		if (Input.GetMouseButtonUp(0))
		{
			Raise(EventMouseUp, mousePosition);
		}
		// Stored every mouse frame, also the press frame, so the first drag is measured from where
		// the button went down.
		lastMousePosition = mousePosition;
	}

	private void Dispatch(Touch touch)
	{
		switch (touch.phase)
		{
			case TouchPhase.Began:
				Raise(OnTouchBegan, touch);
				break;
			case TouchPhase.Moved:
				Raise(OnTouchMoved, touch);
				break;
			case TouchPhase.Stationary:
				Raise(OnTouchStationary, touch);
				break;
			case TouchPhase.Ended:
				Raise(OnTouchEnded, touch);
				break;
			case TouchPhase.Canceled:
				Raise(OnTouchCancelled, touch);
				break;
		}
	}

	/// <summary>
	/// Lets an event with no subscribers be raised without a null check at each call.
	/// </summary>
	private static void Raise<T>(Action<T> handler, T value)
	{
		if (handler != null)
		{
			handler(value);
		}
	}
}
