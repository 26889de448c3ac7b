// Stand-in for the Unity engine's physics: no gravity, no rotation dynamics, boxes only, rotation
// and scale ignored. It is not the engine; wheels are not simulated, they only keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public enum RigidbodyConstraints { None }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		internal Vector3 force;

		/// <summary>A force is added to the velocity at the next step, an impulse at once.</summary>
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
				velocity += new Vector3(x, y, z) / mass;
			else
				force += new Vector3(x, y, z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on its object or nearest ancestor.</summary>
		internal Rigidbody body
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r)
						return r;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal Vector3 Min => transform.position + center - size / 2;
		internal Vector3 Max => transform.position + center + size / 2;
	}

	public class WheelCollider : Collider
	{
		public float steerAngle;
		public float motorTorque;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Colliders() => Engine.Live().SelectMany(o => o.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();

		/// <summary>Applies forces, then drag, then moves; then reports each pair of boxes that has
		/// begun to overlap.</summary>
		internal static void Step(float dt)
		{
			foreach (var r in Engine.Live().SelectMany(o => o.components.OfType<Rigidbody>()))
			{
				r.velocity += r.force / r.mass * dt;
				r.force = Vector3.zero;
				r.velocity *= Math.Max(0, 1 - r.drag * dt);
				r.transform.position += r.velocity * dt;
			}
			var colliders = Colliders();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					BoxCollider a = colliders[i], b = colliders[j];
					if (a.body == b.body || !Overlap(a, b))
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					Report(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision { gameObject = b.gameObject });
					Report(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision { gameObject = a.gameObject });
				}
			touching = now;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		/// <summary>To the behaviours on the collider's object and on its Rigidbody's object.</summary>
		static void Report(BoxCollider side, string message, object other)
		{
			var targets = new List<GameObject> { side.gameObject };
			if (side.body != null && side.body.gameObject != side.gameObject)
				targets.Add(side.body.gameObject);
			foreach (var b in targets.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				Engine.Send(b, message, other);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

		public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance);

		/// <summary>The nearest enabled, solid box along the ray within the distance, skipping a box
		/// that holds the origin.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			float nearest = maxDistance;
			foreach (var c in Colliders().Where(c => !c.isTrigger))
			{
				float enter = 0, exit = float.MaxValue;
				bool inside = true;
				Vector3 min = c.Min, max = c.Max;
				for (int axis = 0; axis < 3; axis++)
				{
					float o = ray.origin[axis], d = ray.direction[axis], lo = min[axis], hi = max[axis];
					inside &= o >= lo && o <= hi;
					if (d == 0)
					{
						if (o < lo || o > hi)
							exit = -1;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (!inside && enter <= exit && enter <= nearest)
				{
					nearest = enter;
					hitInfo.transform = (c.body != null ? c.body.transform : c.transform);
				}
			}
			return hitInfo.transform != null;
		}
	}
}
