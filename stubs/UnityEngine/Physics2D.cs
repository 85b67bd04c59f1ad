// Stand-in for Unity's 2D physics queries (the engine is not here): rays against enabled BoxCollider2D of active objects, read live from transforms; no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		// Where the ray crosses the collider's z plane, if that point lies inside the box.
		internal bool Raycast(Ray ray, float distance, out float hitDistance, out Vector3 point)
		{
			hitDistance = 0f;
			point = Vector3.zero;
			float z = transform.position.z;
			if (ray.direction.z == 0f) return false;
			hitDistance = (z - ray.origin.z) / ray.direction.z;
			if (hitDistance < 0f || hitDistance > distance) return false;
			point = ray.GetPoint(hitDistance);
			Vector3 local = transform.InverseTransformPoint(point);
			return Math.Abs(local.x - offset.x) <= size.x * 0.5f && Math.Abs(local.y - offset.y) <= size.y * 0.5f;
		}
	}

	public class Rigidbody2D : Component
	{
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Physics2D
	{
		// Hits nearest first along the ray, at most results.Length of them.
		public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (BoxCollider2D c in Object.FindObjectsOfType<BoxCollider2D>())
			{
				float d;
				Vector3 p;
				if (c.enabled && c.gameObject.activeInHierarchy && c.Raycast(ray, distance, out d, out p))
					hits.Add(new RaycastHit2D { collider = c, point = p, distance = d });
			}
			int n = 0;
			foreach (RaycastHit2D h in hits.OrderBy(h => h.distance))
			{
				if (n == results.Length) break;
				results[n++] = h;
			}
			return n;
		}

		// Colliders are read from their transforms at query time, so there is nothing to push.
		public static void SyncTransforms()
		{
		}
	}
}
