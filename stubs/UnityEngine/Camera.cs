// Stand-in for UnityEngine.Camera: orthographic, at its transform, looking along +z, mapping the 1024x768 screen to the world.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera cachedMain;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The first enabled camera of an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				if (cachedMain != null && IsMain(cachedMain))
				{
					return cachedMain;
				}
				cachedMain = null;
				foreach (Object found in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (IsMain(camera))
					{
						cachedMain = camera;
						break;
					}
				}
				return cachedMain;
			}
		}

		// The enabled cameras of active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Object found in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera.enabled && camera.gameObject.activeInHierarchy)
					{
						cameras.Add(camera);
					}
				}
				return cameras.ToArray();
			}
		}

		static bool IsMain(Camera camera)
		{
			return camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera";
		}

		float HalfHeight
		{
			get { return orthographicSize; }
		}

		float HalfWidth
		{
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		/// <summary>
		/// Unity turns points through the camera's rotation and uses a perspective projection when
		/// orthographic is false; this ignores both.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * HalfWidth,
				c.y + (position.y / Screen.height * 2f - 1f) * HalfHeight,
				c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(((position.x - c.x) / HalfWidth + 1f) * 0.5f * Screen.width,
				((position.y - c.y) / HalfHeight + 1f) * 0.5f * Screen.height,
				position.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 screen = WorldToScreenPoint(position);
			return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
		}

		// Whether the bounds overlap the camera's view in x and y.
		internal bool Sees(Bounds bounds)
		{
			Vector3 c = transform.position;
			return bounds.max.x >= c.x - HalfWidth && bounds.min.x <= c.x + HalfWidth
				&& bounds.max.y >= c.y - HalfHeight && bounds.min.y <= c.y + HalfHeight;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
		}
	}
}
