// Plain stand-in for the Unity engine: 2D physics by bounds. A Rigidbody2D moves by its velocity and
// gravity at each fixed step and is pushed out of the solid colliders it collides with; colliders overlap by
// their world bounds and raise the trigger and collision messages; Raycast, Linecast and Overlap* test against
// collider bounds. Which layers collide is the project's setting, read from ProjectSettings/Physics2D.json.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1f, mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, fixedAngle, simulated = true;
		public RigidbodyConstraints2D constraints;
		public RigidbodyInterpolation2D interpolation;
		public RigidbodySleepMode2D sleepMode;
		/// <summary>
		/// The interpolation, sleepMode and collisionDetectionMode fields are stored but never read
		/// in this stub. In Unity they set how the body is smoothed between steps, whether it
		/// starts asleep, and whether fast bodies are swept to avoid passing through thin
		/// colliders.
		/// </summary>
		public CollisionDetectionMode2D collisionDetectionMode;
		public void AddTorque(float torque) { angularVelocity += torque / mass * Mathf.Rad2Deg * Time.fixedDeltaTime; }
		bool sleeping;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.eulerAngles = new Vector3(0f, 0f, value); } }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime; sleeping = false; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
		public bool IsAwake() { return !sleeping; }

		internal void Integrate(float dt)
		{
			if (isKinematic || !simulated || sleeping) return;
			velocity += Physics2D.gravity * gravityScale * dt;
			if (drag > 0f) velocity *= 1f / (1f + drag * dt);
			Vector2 v = velocity;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
			transform.position += (Vector3)(v * dt);
			if (!fixedAngle && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocity != 0f)
				transform.Rotate(new Vector3(0f, 0f, angularVelocity * dt), Space.World);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 center { get { return offset; } set { offset = value; } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		protected abstract Vector2 LocalSize { get; }
		/// <summary>
		/// The size here is scaled by lossyScale only and ignores rotation, so a rotated collider
		/// keeps its unrotated box. Unity's bounds enclose the rotated shape.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.TransformPoint(offset);
				Vector2 size = LocalSize;
				return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
			}
		}
	}

	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; protected override Vector2 LocalSize { get { return size; } } }
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; protected override Vector2 LocalSize { get { return new Vector2(radius * 2f, radius * 2f); } } }
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		protected override Vector2 LocalSize
		{
			get
			{
				if (points == null || points.Length == 0) return Vector2.zero;
				float w = points.Max(p => p.x) - points.Min(p => p.x), h = points.Max(p => p.y) - points.Min(p => p.y);
				return new Vector2(w, h);
			}
		}
	}
	/// <summary>
	/// In this stub an edge collider has zero size whatever its points, so its bounds shrink to a
	/// point at its offset. Unity's edge collider spans its points.
	/// </summary>
	public class EdgeCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; protected override Vector2 LocalSize { get { return Vector2.zero; } } }
	public class PhysicsMaterial2D : Object { public float friction = 0.4f, bounciness; }

	public class ContactPoint2D { public Vector2 point, normal; public Collider2D collider, otherCollider; }
	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public bool enabled = true;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point, normal;
		public float distance;
		public Collider2D collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static bool raycastsHitTriggers = true;
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static readonly Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

		/// <summary>The project's layer matrix: each pair of layer names in the settings' "ignore" list does not collide.</summary>
		static Physics2D()
		{
			foreach (string[] pair in LayerMask.settings.ignore)
			{
				int a = LayerMask.NameToLayer(pair[0]), b = LayerMask.NameToLayer(pair[1]);
				ignoredLayers.Add((a, b));
				ignoredLayers.Add((b, a));
			}
		}

		static IEnumerable<Collider2D> Colliders(int layerMask, bool triggers)
		{
			return Loop.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled && (triggers || !c.isTrigger));
		}

		/// <summary>
		/// Two colliders count as touching when their world boxes overlap, with touching edges
		/// included. Circles and polygons therefore act as their bounding boxes here, while Unity
		/// tests the real shapes.
		/// </summary>
		internal static bool Overlaps(Collider2D a, Collider2D b)
		{
			Bounds x = a.bounds, y = b.bounds;
			return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y;
		}

		/// <summary>One fixed step: bodies move and are pushed out of what they collide with, then each overlapping
		/// pair with a body gets Enter, Stay or Exit.</summary>
		internal static void Step(float dt)
		{
			List<Collider2D> solid = Colliders(AllLayers, false).ToList();
			foreach (Rigidbody2D rb in Loop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
				if (Object.Alive(rb))
				{
					rb.Integrate(dt);
					if (!rb.isKinematic && rb.simulated) PushOut(rb, solid);
				}
			List<Collider2D> all = Colliders(AllLayers, true).ToList();
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					Rigidbody2D ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
					if ((ra == null && rbB == null) || ra == rbB || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
					if (Overlaps(a, b)) now[(a, b)] = a.isTrigger || b.isTrigger;
				}
			foreach (var pair in now)
				Send(pair.Key.Item1, pair.Key.Item2, pair.Value, touching.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D");
			foreach (var pair in touching.Where(p => !now.ContainsKey(p.Key)).ToList())
				if (Object.Alive(pair.Key.Item1) && Object.Alive(pair.Key.Item2)) Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit2D");
			touching.Clear();
			foreach (var pair in now) touching[pair.Key] = pair.Value;
		}

		/// <summary>Moves the body out of each solid collider of another object that one of its own overlaps, along
		/// the shallower axis, and takes away its velocity into that collider.</summary>
		static void PushOut(Rigidbody2D rb, List<Collider2D> solid)
		{
			// Bounciness, friction and mass play no part here. The body is only moved out along
			// one axis, and its velocity component pointing into the other collider is zeroed.
			// This call never moves the other collider. In Unity both bodies respond, and the
			// physics material sets bounce and friction.
			foreach (Collider2D own in solid.Where(c => c.attachedRigidbody == rb))
				foreach (Collider2D other in solid)
				{
					if (other.attachedRigidbody == rb || ignoredLayers.Contains((own.gameObject.layer, other.gameObject.layer)) || !Overlaps(own, other)) continue;
					Bounds a = own.bounds, b = other.bounds;
					float right = b.max.x - a.min.x, left = a.max.x - b.min.x, up = b.max.y - a.min.y, down = a.max.y - b.min.y;
					Vector2 push = Mathf.Min(right, left) < Mathf.Min(up, down)
						? new Vector2(right < left ? right : -left, 0f)
						: new Vector2(0f, up < down ? up : -down);
					if (push == Vector2.zero) continue;
					rb.transform.position += (Vector3)push;
					if (push.x * rb.velocity.x < 0f) rb.velocity.x = 0f;
					if (push.y * rb.velocity.y < 0f) rb.velocity.y = 0f;
				}
		}

		static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			if (trigger)
			{
				a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
				return;
			}
			a.gameObject.SendMessage("OnCollision" + phase, Collision(a, b), SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage("OnCollision" + phase, Collision(b, a), SendMessageOptions.DontRequireReceiver);
		}

		static Collision2D Collision(Collider2D self, Collider2D other)
		{
			Vector2 point = self.bounds.ClosestPoint(other.bounds.center);
			var contact = new ContactPoint2D { point = point, normal = ((Vector2)(self.bounds.center - other.bounds.center)).normalized, collider = other, otherCollider = self };
			return new Collision2D { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { contact } };
		}

		/// <summary>Where the ray first enters the box, as a fraction of distance, or -1.</summary>
		static float Enter(Bounds b, Vector2 origin, Vector2 dir, float distance, out Vector2 normal)
		{
			float tmin = 0f, tmax = distance;
			normal = Vector2.zero;
			for (int axis = 0; axis < 2; axis++)
			{
				float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
				float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
				if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return -1f; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float sign = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
				if (t1 > tmin) { tmin = t1; normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign); }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return -1f;
			}
			return tmin;
		}

		/// <summary>Every collider the ray enters within distance, nearest first.</summary>
		static RaycastHit2D[] Hits(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask, raycastsHitTriggers))
			{
				float t = Enter(c.bounds, origin, dir, distance, out Vector2 normal);
				if (t < 0f) continue;
				hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t, normal = normal });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Hits(origin, direction, distance, layerMask).FirstOrDefault(); }
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// A ray that starts inside a collider's box hits it at distance zero with a zero
			// normal in this stub.
			RaycastHit2D[] hits = Hits(origin, direction, distance, layerMask);
			int n = Math.Min(hits.Length, results.Length);
			Array.Copy(hits, results, n);
			return n;
		}
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, DefaultRaycastLayers); }
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }

		public static int OverlapAreaNonAlloc(Vector2 a, Vector2 b, Collider2D[] results, int layerMask = DefaultRaycastLayers)
		{
			float minX = Mathf.Min(a.x, b.x), maxX = Mathf.Max(a.x, b.x), minY = Mathf.Min(a.y, b.y), maxY = Mathf.Max(a.y, b.y);
			Collider2D[] found = Colliders(layerMask, raycastsHitTriggers).Where(c => { Bounds x = c.bounds; return x.min.x <= maxX && x.max.x >= minX && x.min.y <= maxY && x.max.y >= minY; }).ToArray();
			int n = Math.Min(found.Length, results.Length);
			Array.Copy(found, results, n);
			return n;
		}
	}
}

namespace UnityEngine
{
	public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }
	public enum CollisionDetectionMode2D { None, Discrete = 0, Continuous = 1 }
	[System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }
}
