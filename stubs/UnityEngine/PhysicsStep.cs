// Stand-in for the engine's 2D physics step: bodies move by velocity under gravity and drag, dynamic ones stop
// against solid boxes, and the contacts that began, went on or ended send their trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics2D
	{
		/// <summary>How far apart two boxes may be and still touch, and how much they must share to block or touch.</summary>
		const float Skin = 1e-4f;

		/// <summary>Two colliders touching, with the bodies they moved with when the contact began.</summary>
		sealed class Contact
		{
			public Collider2D a, b;
			public Rigidbody2D bodyA, bodyB;
			public bool trigger;
			/// <summary>From b's box towards a's box.</summary>
			public Vector2 normal;
			public Vector2 point;
			public (int, int) Key => (a.GetInstanceID(), b.GetInstanceID());
		}

		struct Box
		{
			public float minX, minY, maxX, maxY;
			public Box(Collider2D c, float dx, float dy)
			{
				Bounds b = c.bounds;
				minX = b.min.x + dx; maxX = b.max.x + dx;
				minY = b.min.y + dy; maxY = b.max.y + dy;
			}
		}

		/// <summary>The pairs touching after the last step, in the order they were found.</summary>
		static List<Contact> touching = new List<Contact>();
		/// <summary>Pairs ended by a destroyed collider since the last step; they get their Exit after the next one.</summary>
		static readonly List<Contact> forgotten = new List<Contact>();

		internal static void Reset()
		{
			touching.Clear();
			forgotten.Clear();
			gravity = new Vector2(0, -9.81f);
			queriesHitTriggers = true;
		}

		/// <summary>A destroyed collider's contacts end now; the other side hears the Exit after the next step.</summary>
		internal static void Forget(Component c)
		{
			if (!(c is Collider2D)) return;
			forgotten.AddRange(touching.Where(t => ReferenceEquals(t.a, c) || ReferenceEquals(t.b, c)));
			touching.RemoveAll(t => ReferenceEquals(t.a, c) || ReferenceEquals(t.b, c));
		}

		/// <summary>One physics step: move the bodies in scene order, then find what touches and send the messages.</summary>
		internal static void Step(float dt)
		{
			List<(Collider2D c, Rigidbody2D body)> solid = Colliders().Where(c => !c.isTrigger).Select(c => (c, c.attachedRigidbody)).ToList();
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated && b.bodyType != RigidbodyType2D.Static))
			{
				Vector2 move;
				if (body.bodyType == RigidbodyType2D.Dynamic)
				{
					body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
					body.velocity *= 1 / (1 + dt * body.drag);
					move = Stop(body, body.velocity * dt, solid);
				}
				else move = body.velocity * dt;
				body.force = Vector2.zero;
				body.position += move;
			}
			SendMessages(FindContacts());
		}

		/// <summary>The highest step a body walks up: the engine's stairs and slopes are slanted colliders, here boxes of small steps.</summary>
		const float StepHeight = 0.06f;

		/// <summary>How far a dynamic body gets along its move, x first and then y: each of its solid colliders stops at the
		/// solid colliders of other bodies or of none whose layers meet its own; a stop zeroes the velocity into that surface.
		/// A body not rising that walks into a box whose top is at most StepHeight above its bottom steps up onto it, as it
		/// would go up a slope.</summary>
		static Vector2 Stop(Rigidbody2D body, Vector2 move, List<(Collider2D c, Rigidbody2D body)> solid)
		{
			List<Collider2D> own = solid.Where(p => ReferenceEquals(p.body, body)).Select(p => p.c).ToList();
			if (own.Count == 0) return move;
			List<Collider2D> others = solid.Where(p => !ReferenceEquals(p.body, body)).Select(p => p.c).ToList();

			float dx = move.x, lift = 0;
			if (move.x != 0)
			{
				foreach (Collider2D o in own)
				{
					Box a = new Box(o, 0, 0);
					foreach (Collider2D s in others.Where(s => Settings.Meet(o.gameObject.layer, s.gameObject.layer)))
					{
						Box b = new Box(s, 0, 0);
						if (Math.Min(a.maxY, b.maxY) - Math.Max(a.minY, b.minY) <= Skin) continue;
						float gap = move.x > 0 ? b.minX - a.maxX : a.minX - b.maxX;
						if (gap < -Skin || gap >= Math.Abs(move.x)) continue;
						if (move.y <= 0 && b.maxY - a.minY <= StepHeight) lift = Math.Max(lift, b.maxY - a.minY);
						else dx = Math.Sign(move.x) * Math.Min(Math.Abs(dx), gap);
					}
				}
				if (dx != move.x) body.velocity = new Vector2(0, body.velocity.y);
			}

			float dy = move.y;
			if (move.y != 0)
			{
				foreach (Collider2D o in own)
				{
					Box a = new Box(o, dx, lift);
					foreach (Collider2D s in others.Where(s => Settings.Meet(o.gameObject.layer, s.gameObject.layer)))
					{
						Box b = new Box(s, 0, 0);
						if (Math.Min(a.maxX, b.maxX) - Math.Max(a.minX, b.minX) <= Skin) continue;
						if (move.y > 0 && a.maxY <= b.minY + Skin) dy = Math.Min(dy, b.minY - a.maxY);
						if (move.y < 0 && a.minY >= b.maxY - Skin) dy = Math.Max(dy, b.maxY - a.minY);
					}
				}
				if (dy != move.y) body.velocity = new Vector2(body.velocity.x, 0);
			}
			return new Vector2(dx, dy + lift);
		}

		/// <summary>Every pair of colliders that touch now: at least one on a body, not both on the same body, layers that
		/// meet; a trigger on either side makes it a trigger contact, else a solid one needs a dynamic body.</summary>
		static List<Contact> FindContacts()
		{
			List<(Collider2D c, Rigidbody2D body, Box box)> parts = Colliders().Select(c => (c, c.attachedRigidbody, new Box(c, 0, 0))).ToList();
			List<Contact> found = new List<Contact>();
			for (int i = 0; i < parts.Count; i++)
				for (int j = i + 1; j < parts.Count; j++)
				{
					var (a, bodyA, ba) = parts[i];
					var (b, bodyB, bb) = parts[j];
					if (bodyA == null && bodyB == null) continue;
					if (ReferenceEquals(bodyA, bodyB)) continue;
					if (!Settings.Meet(a.gameObject.layer, b.gameObject.layer)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(bodyA != null && bodyA.bodyType == RigidbodyType2D.Dynamic) && !(bodyB != null && bodyB.bodyType == RigidbodyType2D.Dynamic)) continue;

					float loX = Math.Max(ba.minX, bb.minX), hiX = Math.Min(ba.maxX, bb.maxX);
					float loY = Math.Max(ba.minY, bb.minY), hiY = Math.Min(ba.maxY, bb.maxY);
					float shareX = hiX - loX, shareY = hiY - loY;
					if (shareX < -Skin || shareY < -Skin || (shareX <= Skin && shareY <= Skin)) continue;

					// They touch across the axis they share least of; the point is the middle of what they share.
					Vector2 normal = shareX < shareY
						? new Vector2(ba.minX + ba.maxX > bb.minX + bb.maxX ? 1 : -1, 0)
						: new Vector2(0, ba.minY + ba.maxY > bb.minY + bb.maxY ? 1 : -1);
					found.Add(new Contact { a = a, b = b, bodyA = bodyA, bodyB = bodyB, trigger = trigger, normal = normal, point = new Vector2((loX + hiX) / 2, (loY + hiY) / 2) });
				}
			return found;
		}

		/// <summary>After the step: Exit for the pairs that ended (destroyed, disabled, inactive, not simulated, no longer
		/// meeting or apart), Enter for new ones, Stay for triggers still touching.</summary>
		static void SendMessages(List<Contact> now)
		{
			Dictionary<(int, int), Contact> current = now.ToDictionary(t => t.Key);
			bool GoesOn(Contact old) => current.TryGetValue(old.Key, out Contact t) && t.trigger == old.trigger;
			List<Contact> ended = forgotten.Concat(touching.Where(t => !GoesOn(t))).ToList();
			// A contact that goes on keeps the bodies it began with, so its Exit reaches the same objects.
			Dictionary<(int, int), Contact> goingOn = touching.Where(GoesOn).ToDictionary(t => t.Key);
			foreach (Contact old in goingOn.Values) { old.normal = current[old.Key].normal; old.point = current[old.Key].point; }
			forgotten.Clear();
			touching = now.Select(t => goingOn.TryGetValue(t.Key, out Contact old) ? old : t).ToList();

			foreach (Contact t in ended) Send(t, "Exit");
			foreach (Contact t in touching.ToList()) Send(t, goingOn.ContainsKey(t.Key) ? "Stay" : "Enter");
		}

		static void Send(Contact t, string phase)
		{
			if (t.trigger)
			{
				Deliver(t.a, t.bodyA, "OnTrigger" + phase + "2D", t.b);
				Deliver(t.b, t.bodyB, "OnTrigger" + phase + "2D", t.a);
			}
			else if (phase != "Stay")
			{
				bool exit = phase == "Exit";
				Deliver(t.a, t.bodyA, "OnCollision" + phase + "2D", Collision(t.b, t.a, t.point, t.normal, exit));
				Deliver(t.b, t.bodyB, "OnCollision" + phase + "2D", Collision(t.a, t.b, t.point, -t.normal, exit));
			}
		}

		static Collision2D Collision(Collider2D incoming, Collider2D own, Vector2 point, Vector2 normal, bool exit) => new Collision2D
		{
			collider = incoming,
			otherCollider = own,
			contactPoints = exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D { point = point, normal = normal } }
		};

		/// <summary>A message goes to the collider's object and, when different, to its body's object.</summary>
		static void Deliver(Collider2D own, Rigidbody2D body, string message, object arg)
		{
			Player.Guard(() => Messages.Send(own.gameObject, message, arg));
			if (body != null && !ReferenceEquals(body.gameObject, own.gameObject)) Player.Guard(() => Messages.Send(body.gameObject, message, arg));
		}
	}
}
