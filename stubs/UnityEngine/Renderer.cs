// Stand-in for UnityEngine.Renderer: draws nothing; keeps its material, sorting and enabled state, and
// whether a camera saw it in the last frame (isVisible, OnBecameVisible/OnBecameInvisible).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		Renderer instancedBy;
		bool seen;

		static Renderer()
		{
			Engine.FrameHooks.Add(Render);
		}

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		// As in Unity, set when the frame is drawn: false until then.
		public bool isVisible
		{
			get { return seen; }
		}

		// A unit box under the object's position and scale, as no mesh is known.
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			}
		}

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				instancedBy = null;
			}
		}

		// As in Unity, reading material gives this renderer its own copy of the shared material (a
		// clone of the renderer makes its own again).
		public Material material
		{
			get
			{
				if (!ReferenceEquals(instancedBy, this))
				{
					shared = shared != null ? new Material(shared) : new Material();
					instancedBy = this;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}
	
		// The frame is drawn after LateUpdate: a renderer is seen when it is enabled on an active
		// object and a camera whose culling mask has its layer has its bounds in view; when that
		// changes, its object gets OnBecameVisible or OnBecameInvisible.
		static void Render()
		{
			Camera[] cameras = Camera.allCameras;
			foreach (GameObject go in Engine.AllObjects)
			{
				foreach (Component component in go.components.ToArray())
				{
					Renderer renderer = component as Renderer;
					if ((object)renderer != null && !renderer.destroyed)
					{
						renderer.Draw(cameras);
					}
				}
			}
		}

		void Draw(Camera[] cameras)
		{
			bool now = false;
			if (enabled && gameObject.activeInHierarchy)
			{
				foreach (Camera camera in cameras)
				{
					now |= (camera.cullingMask & (1 << gameObject.layer)) != 0 && camera.Sees(bounds);
				}
			}
			if (now != seen)
			{
				seen = now;
				if (gameObject.activeInHierarchy)
				{
					gameObject.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
