// Stand-in for UnityEngine.Renderer: draws nothing; keeps its material, sorting and enabled state.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		Renderer instancedBy;

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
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
	}
}
