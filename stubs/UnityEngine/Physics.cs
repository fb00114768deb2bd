// Stand-in for Unity's Physics, colliders and Rigidbody (UnityEngine): ray casts against box colliders; bodies hold values only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set { enabledField = value; }
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;

		/// <summary>
		/// Empty here: Unity pushes a non-kinematic body away from the explosion, while this stub
		/// leaves velocity and angularVelocity exactly as set.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = RaycastAll(origin, direction, maxDistance).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return RaycastAll(origin, direction, float.PositiveInfinity);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f)
				return hits.ToArray();
			var dir = direction.normalized;
			foreach (var go in Engine.gameObjects.ToArray())
			{
				if (go.SceneData == null || !go.activeInHierarchy)
					continue;
				foreach (var box in go.GetComponents<BoxCollider>())
					if (box.enabled && HitBox(box, origin, dir, maxDistance, out var hit))
						hits.Add(hit);
			}
			return hits.ToArray();
		}

		static float Axis(Vector3 v, int i)
		{
			return i == 0 ? v.x : i == 1 ? v.y : v.z;
		}

		// Slab test in the box's local space; the hit is mapped back to world space.
		static bool HitBox(BoxCollider box, Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			var t = box.transform;
			var o = t.InverseTransformPoint(origin) - box.center;
			var d = t.InverseTransformVector(dir);
			var half = box.size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = Axis(o, i), di = Axis(d, i), h = Mathf.Abs(Axis(half, i));
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (oi < -h || oi > h)
						return false;
					continue;
				}
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
				if (near > tMin)
				{
					tMin = near;
					axis = i;
					sign = di > 0f ? -1f : 1f;
				}
				tMax = Mathf.Min(tMax, far);
				if (tMin > tMax)
					return false;
			}
			if (tMin < 0f || axis < 0)
				return false;
			var localPoint = o + d * tMin + box.center;
			var point = t.TransformPoint(localPoint);
			float distance = (point - origin).magnitude;
			if (distance > maxDistance)
				return false;
			var n = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			hit = new RaycastHit { collider = box, point = point, normal = t.TransformDirection(n).normalized, distance = distance };
			return true;
		}
	}
}
