// Stand-in for TouchScript.Gestures.Simple.SimplePanGesture: a finger that goes down on the object's collider (or a child's) and moves past the threshold pans: PanStarted, Panned with each move's delta, PanCompleted on lifting.
using System;
using System.Linq;
using UnityEngine;

namespace TouchScript.Gestures.Simple
{
	public class SimplePanGesture : MonoBehaviour
	{
		/// <summary>
		/// How far the finger must move before the pan starts, in centimeters (at 160 dpi).
		/// </summary>
		public float MovementThreshold = 0.5f;

		public event EventHandler<EventArgs> PanStarted;
		public event EventHandler<EventArgs> Panned;
		public event EventHandler<EventArgs> PanCompleted;

		private int fingerId = -1;
		private Camera touchCamera;
		private Vector2 startPosition;
		private Vector2 previousPosition;
		private bool panning;
		private Vector3 worldDeltaPosition;
		private Vector3 localDeltaPosition;

		/// <summary>
		/// The last move in world units.
		/// </summary>
		public Vector3 WorldDeltaPosition
		{
			get { return worldDeltaPosition; }
		}

		/// <summary>
		/// The last move in the space of the object's parent (world units when it has none).
		/// </summary>
		public Vector3 LocalDeltaPosition
		{
			get { return localDeltaPosition; }
		}

		private void OnDisable()
		{
			fingerId = -1;
			panning = false;
		}

		private void Update()
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (fingerId == -1)
				{
					if (touch.phase == TouchPhase.Began && HitsThis(touch.position))
					{
						fingerId = touch.fingerId;
						startPosition = previousPosition = touch.position;
						panning = false;
					}
				}
				else if (touch.fingerId == fingerId)
				{
					Track(touch);
				}
			}
		}

		private void Track(Touch touch)
		{
			bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			if (!panning && (touch.position - startPosition).magnitude >= MovementThreshold * 160.0f / 2.54f)
			{
				panning = true;
				if (PanStarted != null)
				{
					PanStarted(this, EventArgs.Empty);
				}
			}
			if (panning && touch.position != previousPosition && touchCamera != null)
			{
				SetDelta(previousPosition, touch.position);
				previousPosition = touch.position;
				if (Panned != null)
				{
					Panned(this, EventArgs.Empty);
				}
			}
			if (ended)
			{
				fingerId = -1;
				if (panning)
				{
					panning = false;
					if (PanCompleted != null)
					{
						PanCompleted(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Whether the first collider under the point, through the topmost camera that hits one, is this object's or a child's.
		/// </summary>
		private bool HitsThis(Vector2 position)
		{
			foreach (Camera camera in Camera.allCameras.OrderByDescending(c => c.depth))
			{
				RaycastHit hit;
				if (Physics.Raycast(camera.ScreenPointToRay(new Vector3(position.x, position.y, 0)), out hit, Mathf.Infinity, camera.cullingMask))
				{
					for (Transform t = hit.collider.transform; t != null; t = t.parent)
					{
						if (t == transform)
						{
							touchCamera = camera;
							return true;
						}
					}
					return false;
				}
			}
			return false;
		}

		private void SetDelta(Vector2 from, Vector2 to)
		{
			float distance = transform.position.z - touchCamera.transform.position.z;
			Vector3 worldFrom = touchCamera.ScreenToWorldPoint(new Vector3(from.x, from.y, distance));
			Vector3 worldTo = touchCamera.ScreenToWorldPoint(new Vector3(to.x, to.y, distance));
			worldDeltaPosition = worldTo - worldFrom;
			localDeltaPosition = worldDeltaPosition;
			Transform parent = transform.parent;
			if (parent != null)
			{
				localDeltaPosition = Quaternion.Inverse(parent.rotation) * worldDeltaPosition;
				for (Transform t = parent; t != null; t = t.parent)
				{
					Vector3 s = t.localScale;
					localDeltaPosition = new Vector3(localDeltaPosition.x / s.x, localDeltaPosition.y / s.y, localDeltaPosition.z / s.z);
				}
			}
		}
	}
}
