// Stand-in for UnityEngine.Physics: rays, spheres and triggers against colliders' bounds in x-y; moves Rigidbodies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		const float Epsilon = 1e-6f;

		static List<Pair> touching = new List<Pair>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The hit nearest along the ray; for a ray along z, the collider lowest in z comes first.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray, float.PositiveInfinity, DefaultRaycastLayers).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			return Cast(ray, maxDistance, DefaultRaycastLayers).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return Cast(ray, maxDistance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return Cast(new Ray(origin, direction), maxDistance, DefaultRaycastLayers).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(new Ray(origin, direction), maxDistance, layerMask).ToArray();
		}

		// Colliders whose bounds come within radius of position in x and y.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, AllLayers);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in LiveColliders())
			{
				if (!InMask(collider, layerMask))
				{
					continue;
				}
				Bounds b = collider.bounds;
				float dx = Mathf.Max(0f, Mathf.Max(b.min.x - position.x, position.x - b.max.x));
				float dy = Mathf.Max(0f, Mathf.Max(b.min.y - position.y, position.y - b.max.y));
				if (dx * dx + dy * dy <= radius * radius)
				{
					found.Add(collider);
				}
			}
			return found.ToArray();
		}

		// Called by the engine after each FixedUpdate step.
		internal static void FixedStep()
		{
			MoveBodies();

			List<Collider> colliders = LiveColliders();
			Bounds[] bounds = new Bounds[colliders.Count];
			Rigidbody[] bodies = new Rigidbody[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				bounds[i] = colliders[i].bounds;
				bodies[i] = colliders[i].attachedRigidbody;
			}

			List<Pair> now = new List<Pair>();
			HashSet<Pair> nowSet = new HashSet<Pair>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					if (!a.isTrigger && !b.isTrigger)
					{
						continue;
					}
					if ((object)bodies[i] == null && (object)bodies[j] == null || ReferenceEquals(bodies[i], bodies[j]))
					{
						continue;
					}
					if (ReferenceEquals(a.gameObject, b.gameObject) || !Overlap(bounds[i], bounds[j]))
					{
						continue;
					}
					now.Add(new Pair(a, b));
					nowSet.Add(new Pair(a, b));
				}
			}

			List<Pair> before = touching;
			HashSet<Pair> beforeSet = new HashSet<Pair>(before);
			touching = now;
			foreach (Pair pair in now)
			{
				Send(pair, beforeSet.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (Pair pair in before)
			{
				if (!nowSet.Contains(pair))
				{
					Send(pair, "OnTriggerExit");
				}
			}
		}

		/// <summary>
		/// Bodies here only follow their velocity. They pass through solid colliders, never change
		/// rotation and get no OnCollision messages, unlike Unity, which resolves contacts between
		/// non-trigger colliders and sends collision events.
		/// </summary>
		static void MoveBodies()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Object found in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = (Rigidbody)found;
				Vector3 force = body.pendingForce;
				body.pendingForce = Vector3.zero;
				if (body.isKinematic || !body.gameObject.activeInHierarchy)
				{
					continue;
				}
				Vector3 v = body.velocity;
				if (body.useGravity)
				{
					v += gravity * dt;
				}
				if (body.mass > 0f)
				{
					v += force * (dt / body.mass);
				}
				if (body.drag > 0f)
				{
					v *= Mathf.Max(0f, 1f - body.drag * dt);
				}
				ConfigurableJoint joint = body.GetComponent<ConfigurableJoint>();
				if (joint != null)
				{
					v = new Vector3(joint.xMotion == ConfigurableJointMotion.Locked ? 0f : v.x,
						joint.yMotion == ConfigurableJointMotion.Locked ? 0f : v.y,
						joint.zMotion == ConfigurableJointMotion.Locked ? 0f : v.z);
				}
				body.velocity = v;
				if (v.x != 0f || v.y != 0f || v.z != 0f)
				{
					body.transform.position += v * dt;
				}
			}
		}

		// To both objects; a destroyed side gets nothing.
		static void Send(Pair pair, string message)
		{
			if (pair.A != null)
			{
				pair.A.gameObject.SendMessage(message, pair.B, SendMessageOptions.DontRequireReceiver);
			}
			if (pair.B != null)
			{
				pair.B.gameObject.SendMessage(message, pair.A, SendMessageOptions.DontRequireReceiver);
			}
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider collider = (Collider)found;
				if (collider.enabled && collider.gameObject.activeInHierarchy)
				{
					live.Add(collider);
				}
			}
			return live;
		}

		static bool InMask(Collider collider, int layerMask)
		{
			return (layerMask & (1 << collider.gameObject.layer)) != 0;
		}

		// Hits sorted along the ray. A ray along z hits every collider whose bounds hold its x and
		// y, at the distance to the collider's middle in z (0 if behind); other rays are cut by
		// the bounds in x and y.
		static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
		{
			Vector3 o = ray.origin;
			Vector3 d = ray.direction.normalized;
			bool alongZ = Mathf.Abs(d.x) < Epsilon && Mathf.Abs(d.y) < Epsilon;
			List<KeyValuePair<float, RaycastHit>> hits = new List<KeyValuePair<float, RaycastHit>>();
			foreach (Collider collider in LiveColliders())
			{
				if (!InMask(collider, layerMask))
				{
					continue;
				}
				Bounds b = collider.bounds;
				// A ray that starts inside a collider's bounds in x and y is still reported at
				// distance 0, since near starts at 0 and stays there. Unity does not report
				// colliders that contain the ray's origin.
				float near = 0f;
				float far = maxDistance;
				if (!Slab(o.x, d.x, b.min.x, b.max.x, ref near, ref far) || !Slab(o.y, d.y, b.min.y, b.max.y, ref near, ref far))
				{
					continue;
				}
				float t = near;
				if (alongZ)
				{
					t = Mathf.Abs(d.z) < Epsilon ? 0f : (b.center.z - o.z) / d.z;
					if (t > maxDistance)
					{
						continue;
					}
				}
				// The normal is always the reverse of the ray's direction, unlike Unity, which
				// gives the surface normal of the collider at the hit point.
				RaycastHit hit = new RaycastHit
				{
					collider = collider,
					point = o + d * t,
					normal = -d,
					distance = Mathf.Max(0f, t)
				};
				hits.Add(new KeyValuePair<float, RaycastHit>(t, hit));
			}
			return hits.OrderBy(entry => entry.Key).Select(entry => entry.Value).ToList();
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Mathf.Abs(direction) < Epsilon)
			{
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			near = Mathf.Max(near, Mathf.Min(t1, t2));
			far = Mathf.Min(far, Mathf.Max(t1, t2));
			return near <= far;
		}

		// Two colliders, either way round, compared by reference.
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider A;
			public readonly Collider B;

			public Pair(Collider a, Collider b)
			{
				A = a;
				B = b;
			}

			public bool Equals(Pair other)
			{
				return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B)
					|| ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A);
			}

			public override bool Equals(object obj)
			{
				return obj is Pair && Equals((Pair)obj);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}
	}
}
