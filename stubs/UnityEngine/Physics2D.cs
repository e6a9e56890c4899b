// Stand-in for the engine's 2D physics: bodies, box colliders as axis-aligned boxes, layers from
// src/Resources/Physics2DSettings.json, rays and area queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum ForceMode2D { Force, Impulse }

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
		public float friction = 0.4f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public float drag;
		public float mass = 1;
		public bool freezeRotation;
		public bool simulated = true;
		public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
		public PhysicsMaterial2D sharedMaterial;
		internal Vector2 force;
		public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
		public void AddForce(Vector2 f, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / mass;
			else force += f;
		}
		public void MovePosition(Vector2 p) => position = p;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		/// <summary>The body this collider moves with: its own object's, else the nearest parent's.</summary>
		public Rigidbody2D attachedRigidbody => GetComponentInParentIncludingInactive<Rigidbody2D>();
		T GetComponentInParentIncludingInactive<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return null;
		}
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public bool OverlapPoint(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
		public bool IsTouching(Collider2D other) => Physics2D.Overlaps(bounds, other.bounds);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		/// <summary>The box in the world: offset and size scaled by the transform's lossyScale, never rotated.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}

	/// <summary>What a collision message receives: the incoming collider, the receiver's own one, and where they touch
	/// (normals point from the incoming collider towards the receiver; none on Exit).</summary>
	public class Collision2D
	{
		internal ContactPoint2D[] contactPoints;
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody => collider.attachedRigidbody;
		/// <summary>The incoming body's transform when the collider has one, as the engine reports it; else the collider's.</summary>
		public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
		public ContactPoint2D[] contacts => contactPoints;
		public ContactPoint2D GetContact(int i) => contactPoints[i];
		public int contactCount => contactPoints.Length;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		/// <summary>The hit collider's body's transform when it has one, as the engine reports it; else the collider's.</summary>
		public Transform transform { get { Rigidbody2D body = rigidbody; return body != null ? body.transform : collider?.transform; } }
		public Rigidbody2D rigidbody => collider?.attachedRigidbody;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static partial class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static bool queriesHitTriggers = true;
		/// <summary>Whether a ray hits the boxes that hold its origin; the project's setting in Physics2DSettings.json.</summary>

		/// <summary>Layer names, which layers meet and whether rays hit the boxes they start in (the project's
		/// "queries start in colliders"), read once from Physics2DSettings.json beside the data.</summary>
		public static class Settings
		{
			static Dictionary<string, int> layers;
			static HashSet<(int, int)> apart;
			static bool startIn;

			static void Load()
			{
				if (layers != null) return;
				layers = new Dictionary<string, int>();
				apart = new HashSet<(int, int)>();
				string path = Path.Combine(Resources.Root, "Physics2DSettings.json");
				using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
				foreach (JsonProperty p in doc.RootElement.GetProperty("layers").EnumerateObject()) layers[p.Name] = p.Value.GetInt32();
				startIn = !doc.RootElement.TryGetProperty("queriesStartInColliders", out JsonElement q) || q.GetBoolean();
				foreach (JsonElement pair in doc.RootElement.GetProperty("layersThatDoNotMeet").EnumerateArray())
				{
					int a = Resolve(pair[0]), b = Resolve(pair[1]);
					apart.Add((a, b)); apart.Add((b, a));
				}
			}
			static int Resolve(JsonElement e) => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : layers[e.GetString()];

			public static int LayerOf(string name) { Load(); return layers.TryGetValue(name, out int l) ? l : -1; }
			public static string NameOf(int layer) { Load(); return layers.FirstOrDefault(p => p.Value == layer).Key ?? ""; }
			public static bool Meet(int a, int b) { Load(); return !apart.Contains((a, b)); }
			public static bool StartInColliders { get { Load(); return startIn; } }
		}

		internal static bool Overlaps(Bounds a, Bounds b) => a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

		static bool Queryable(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger);

		/// <summary>The colliders that take part in physics: enabled, on active objects, and not on a body that is not simulated.</summary>
		internal static IEnumerable<Collider2D> Colliders() =>
			Object.FindObjectsOfType<Collider2D>().Where(c => { Rigidbody2D body = c.attachedRigidbody; return body == null || body.simulated; });

		/// <summary>Every collider whose box meets the rectangle between the two corners.</summary>
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) => OverlapAreaAll(pointA, pointB, DefaultRaycastLayers);
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			Bounds area = new Bounds((Vector3)((min + max) / 2), (Vector3)(max - min));
			return Colliders().Where(c => Queryable(c, layerMask)).Where(c =>
			{
				Bounds b = c.bounds;
				return b.min.x <= area.max.x && b.max.x >= area.min.x && b.min.y <= area.max.y && b.max.y >= area.min.y;
			}).ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
		public static Collider2D OverlapPoint(Vector2 point, int layerMask) => Colliders().FirstOrDefault(c => Queryable(c, layerMask) && c.OverlapPoint(point));

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
		/// <summary>The nearest box the ray meets within distance; a box that holds the origin is hit at the origin, or
		/// passed over when the project's queries don't start in colliders.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = default;
			Vector2 d = direction.normalized;
			if (d == Vector2.zero) return best;
			float bestT = float.PositiveInfinity;
			foreach (Collider2D c in Colliders().Where(c => Queryable(c, layerMask) && (Settings.StartInColliders || !c.OverlapPoint(origin))))
			{
				Bounds b = c.bounds;
				float tMin = 0, tMax = distance;
				Vector2 normal = Vector2.zero;
				bool miss = false;
				for (int axis = 0; axis < 2 && !miss; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
					float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
					if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) miss = true; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
					if (near > tMin)
					{
						tMin = near;
						normal = axis == 0 ? new Vector2(-Math.Sign(v), 0) : new Vector2(0, -Math.Sign(v));
					}
					tMax = Math.Min(tMax, far);
					if (tMin > tMax) miss = true;
				}
				if (miss || tMin >= bestT) continue;
				// A ray that starts inside the box reports the reverse of its direction as the normal.
				if (normal == Vector2.zero) normal = -d;
				bestT = tMin;
				best = new RaycastHit2D { collider = c, point = origin + d * tMin, normal = normal, distance = tMin, fraction = distance > 0 && !float.IsInfinity(distance) ? tMin / distance : 0 };
			}
			return best;
		}
	}
}
