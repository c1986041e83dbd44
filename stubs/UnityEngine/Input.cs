// Stand-in for UnityEngine.Input: one finger from touches the start queues (also mouse button 0); no keys or axes.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		const float FrameTime = 1f / 30f;
		const int DragFrames = 5;

		static readonly Queue<Touch> queued = new Queue<Touch>();
		static Touch[] current = new Touch[0];
		static bool held;
		static Vector2 heldPosition;
		static bool mouseDown;
		static bool mouseUp;

		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount
		{
			get { return current.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])current.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			return current[index];
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		public static bool GetKey(string name)
		{
			return false;
		}

		public static bool GetKeyDown(string name)
		{
			return false;
		}

		public static bool GetKeyUp(string name)
		{
			return false;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		// Queues one frame in which the finger is at screenPos in the given phase. While the finger
		// is down and nothing is queued, it stays where it is (Stationary).
		public static void QueueTouch(Vector2 screenPos, TouchPhase phase)
		{
			queued.Enqueue(new Touch { position = screenPos, phase = phase, tapCount = 1 });
		}

		// Began in one frame, Ended in the next.
		public static void QueueTap(Vector2 pos)
		{
			QueueTouch(pos, TouchPhase.Began);
			QueueTouch(pos, TouchPhase.Ended);
		}

		// Began at from, Moved toward to over a few frames, Ended at to.
		public static void QueueDrag(Vector2 from, Vector2 to)
		{
			QueueTouch(from, TouchPhase.Began);
			for (int i = 1; i <= DragFrames; i++)
			{
				float f = (float)i / DragFrames;
				QueueTouch(new Vector2(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f), TouchPhase.Moved);
			}
			QueueTouch(to, TouchPhase.Ended);
		}

		internal static void BeginFrame()
		{
			Touch touch;
			if (queued.Count > 0)
			{
				touch = queued.Dequeue();
			}
			else if (held)
			{
				touch = new Touch { position = heldPosition, phase = TouchPhase.Stationary, tapCount = 1 };
			}
			else
			{
				current = new Touch[0];
				return;
			}
			Vector2 previous = held ? heldPosition : touch.position;
			touch.deltaPosition = new Vector2(touch.position.x - previous.x, touch.position.y - previous.y);
			touch.deltaTime = FrameTime;
			current = new[] { touch };
			bool up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			mouseDown = touch.phase == TouchPhase.Began;
			mouseUp = up;
			held = !up;
			heldPosition = touch.position;
			mousePosition = new Vector3(touch.position.x, touch.position.y, 0f);
		}

		internal static void EndFrame()
		{
			current = new Touch[0];
			mouseDown = false;
			mouseUp = false;
		}

		internal static void Reset()
		{
			queued.Clear();
			current = new Touch[0];
			held = false;
			mouseDown = false;
			mouseUp = false;
			mousePosition = Vector3.zero;
		}
	}
}
