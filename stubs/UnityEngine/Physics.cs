// Plain stand-in of the Unity engine (not Unity itself): colliders taken as boxes along the world
// axes, raycasts and overlap checks against them, and rigidbodies that keep a velocity and move
// nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Behaviour
	{
		public abstract Bounds bounds { get; }

		protected Bounds Box(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => Box(center, size);
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds => Box(center, new Vector3(radius * 2f, height, radius * 2f));
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		/// <summary>
		/// This stub always gives the collider's own transform; Unity gives the attached
		/// Rigidbody's transform when the collider has one.
		/// </summary>
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			return Raycast(ray.origin, ray.direction, out hit, maxDistance);
		}

		/// <summary>The nearest box the ray enters; a ray that starts inside a box does not hit it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				float near = 0f, far = maxDistance;
				int axis = -1;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Mathf.Abs(d[i]) < 1e-7f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) { near = far + 1f; }
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > near) { near = t1; axis = i; }
					far = Mathf.Min(far, t2);
				}
				if (axis < 0 || near > far || (hit.collider != null && near >= hit.distance)) { continue; }
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0f ? -1f : 1f;
				hit = new RaycastHit { collider = c, distance = near, point = origin + d * near, normal = normal };
			}
			return hit.collider != null;
		}

		/// <summary>
		/// This stub tests the axis box around both end spheres, so it reports overlaps in corners
		/// that Unity's true capsule test misses.
		/// </summary>
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			Vector3 r = new Vector3(radius, radius, radius);
			Vector3 min = new Vector3(Mathf.Min(start.x, end.x), Mathf.Min(start.y, end.y), Mathf.Min(start.z, end.z)) - r;
			Vector3 max = new Vector3(Mathf.Max(start.x, end.x), Mathf.Max(start.y, end.y), Mathf.Max(start.z, end.z)) + r;
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).Select(c => c.bounds)
				.Any(b => Enumerable.Range(0, 3).All(i => b.min[i] <= max[i] && b.max[i] >= min[i]));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().Where(c =>
			{
				Vector3 p = position;
				Bounds b = c.bounds;
				for (int i = 0; i < 3; i++) { p[i] = Mathf.Clamp(p[i], b.min[i], b.max[i]); }
				return Vector3.Distance(p, position) <= radius;
			}).ToArray();
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1f;
		/// <summary>
		/// Here velocity changes at the call; in Unity, a force in the default mode only takes
		/// effect at the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) { if (!isKinematic) { velocity = velocity + force * (Time.fixedDeltaTime / mass); } }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
	}
}
