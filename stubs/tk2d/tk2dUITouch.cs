// Stand-in for tk2dUITouch: the touch that presses a tk2dUIItem, in screen pixels.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public TouchPhase phase;
	public int fingerId;
	public Vector2 position;

	public tk2dUITouch(TouchPhase phase, int fingerId, Vector2 position)
	{
		this.phase = phase;
		this.fingerId = fingerId;
		this.position = position;
	}

	public tk2dUITouch(Touch touch)
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
	}
}
