// Stand-in for the Unity engine (UnityEngine): plain physics with axis-aligned boxes (colliders, character controller, triggers, raycast).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collision { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

		internal static Vector3 WorldScale(Transform t)
		{
			Vector3 s = Vector3.one;
			for (; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		internal static List<Collider> All(bool triggers)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineHost.AllGameObjects)
				if (go.activeInHierarchy)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled && c.isTrigger == triggers) list.Add(c);
			return list;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, WorldScale(transform))); } }
	}

	public class CharacterController : Collider
	{
		const float Eps = 1e-4f;
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;
		public bool isGrounded { get; private set; }
		List<Collider> inside = new List<Collider>();

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(radius * 2, height, radius * 2), WorldScale(transform))); }
		}

		protected internal override void OnCloned(Dictionary<Object, Object> map)
		{
			inside = new List<Collider>();
		}

		/// <summary>
		/// Move sends no OnControllerColliderHit, which Unity's CharacterController.Move calls for
		/// the colliders it hits while moving.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			List<Collider> solids = Collider.All(false);
			Bounds box = bounds;
			Vector3 moved = Vector3.zero;
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float d = motion[axis];
				if (d == 0) continue;
				foreach (Collider c in solids)
				{
					if (c.gameObject == gameObject) continue;
					Bounds b = c.bounds;
					if (!Overlaps(box, b, axis)) continue;
					if (d > 0 && box.max[axis] <= b.min[axis] + Eps && box.max[axis] + d > b.min[axis])
					{
						d = b.min[axis] - box.max[axis];
						flags |= axis == 1 ? CollisionFlags.Above : CollisionFlags.Sides;
					}
					else if (d < 0 && box.min[axis] >= b.max[axis] - Eps && box.min[axis] + d < b.max[axis])
					{
						d = b.max[axis] - box.min[axis];
						flags |= axis == 1 ? CollisionFlags.Below : CollisionFlags.Sides;
					}
				}
				box.center[axis] += d;
				moved[axis] = d;
			}
			transform.position = transform.position + moved;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			UpdateTriggers();
			return flags;
		}

		// Overlap on the two axes other than the one being moved along.
		static bool Overlaps(Bounds a, Bounds b, int axis)
		{
			for (int i = 0; i < 3; i++)
				if (i != axis && (a.min[i] >= b.max[i] - Eps || a.max[i] <= b.min[i] + Eps)) return false;
			return true;
		}

		void UpdateTriggers()
		{
			Bounds box = bounds;
			List<Collider> now = Collider.All(true).FindAll(t => t.gameObject != gameObject && t.bounds.Intersects(box));
			List<Collider> before = inside;
			inside = now;
			foreach (Collider t in now)
				Send(before.Contains(t) ? "OnTriggerStay" : "OnTriggerEnter", t);
			foreach (Collider t in before)
				if (!now.Contains(t) && t.Live && t.isTrigger) Send("OnTriggerExit", t);
		}

		void Send(string message, Collider trigger)
		{
			if (!trigger.Live || !this) return;
			trigger.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
			if (this && gameObject.activeInHierarchy) gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance);
		}

		// Nearest enabled solid collider on an active object along the ray; one that holds the origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			Vector3 dir = direction.normalized;
			// Trigger colliders are left out here, while Unity's raycasts hit triggers by default
			// (Physics.queriesHitTriggers).
			foreach (Collider c in Collider.All(false))
			{
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				float tMin = 0, tMax = distance;
				for (int i = 0; i < 3 && tMin <= tMax; i++)
				{
					if (Math.Abs(dir[i]) < 1e-8f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) tMin = float.MaxValue;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
					tMin = Math.Max(tMin, Math.Min(t1, t2));
					tMax = Math.Min(tMax, Math.Max(t1, t2));
				}
				if (tMin <= tMax && tMin < hit.distance)
					hit = new RaycastHit { collider = c, distance = tMin, point = origin + dir * tMin };
			}
			return hit.collider != null;
		}
	}
}
