// Stand-in for the Unity engine (UnityEngine): colliders as boxes, Rigidbody, rays and raycasts, Collision, Bounds.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 c;
		Vector3 ext;

		public Bounds(Vector3 center, Vector3 size)
		{
			c = center;
			ext = size * 0.5f;
		}

		public Vector3 center
		{
			get { return c; }
			set { c = value; }
		}

		public Vector3 size
		{
			get { return ext * 2f; }
			set { ext = value * 0.5f; }
		}

		public Vector3 min { get { return c - ext; } }
		public Vector3 max { get { return c + ext; } }

		public bool Intersects(Bounds b)
		{
			Vector3 amin = min, amax = max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y
				&& amin.z <= bmax.z && amax.z >= bmin.z;
		}

		internal static Bounds FromMinMax(Vector3 mn, Vector3 mx)
		{
			return new Bounds((mn + mx) * 0.5f, mx - mn);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		// World AABB of the local box's 8 corners.
		public Bounds bounds
		{
			// Computed even when the collider is disabled or its object inactive, where Unity
			// returns empty bounds.
			get
			{
				Transform t = transform;
				Vector3 h = LocalSize * 0.5f;
				Vector3 c = LocalCenter;
				Vector3 mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 mx = -mn;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
					Vector3 w = t.TransformPoint(c + corner);
					mn = new Vector3(Math.Min(mn.x, w.x), Math.Min(mn.y, w.y), Math.Min(mn.z, w.z));
					mx = new Vector3(Math.Max(mx.x, w.x), Math.Max(mx.y, w.y), Math.Max(mx.z, w.z));
				}
				return Bounds.FromMinMax(mn, mx);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>
	/// Holds only isKinematic, with none of the mass, velocity or gravity of Unity's Rigidbody.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	/// <summary>
	/// Holds only the collider, with no point, normal or distance as Unity's RaycastHit gives.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		// Nearest enabled collider on an active scene object (triggers included, as Unity's default).
		// A ray that starts inside a collider does not hit it, as in Unity.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Engine.objects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col == null || !col.enabled)
						continue;
					float d;
					// Tests the world axis-aligned box from bounds, so a rotated box collider is
					// hit in the empty corners of that box, which Unity's exact shape would miss.
					if (Slab(ray, col.bounds, out d) && d <= maxDistance && d < best)
					{
						best = d;
						hitInfo.collider = col;
					}
				}
			}
			return hitInfo.collider != null;
		}

		static bool Slab(Ray ray, Bounds b, out float distance)
		{
			distance = 0f;
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			Vector3 mn = b.min, mx = b.max;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { mn.x, mn.y, mn.z };
			float[] hi = { mx.x, mx.y, mx.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				double t1 = (lo[i] - o[i]) / d[i];
				double t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < tmin || tmin < 0.0)
				return false;
			distance = (float)tmin;
			return true;
		}
	}
}
