// Stand-in for the engine's 3D physics, only as far as a 3D trigger needs: bodies fall by gravity and box triggers send OnTriggerEnter.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		/// <summary>One fixed step: bodies move by their velocity (with gravity where they use it); a trigger box and
		/// another box, one of them on a body, that start to overlap send OnTriggerEnter(Collider) to both objects.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
			}

			BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if ((a.isTrigger || b.isTrigger) && (Body(a) != null || Body(b) != null) && Body(a) != Body(b) && Overlap(a, b)) now.Add((a, b));
				}
			foreach ((BoxCollider a, BoxCollider b) in now.Where(p => !touching.Contains(p)))
			{
				Messages.Send(a.gameObject, "OnTriggerEnter", b);
				Messages.Send(b.gameObject, "OnTriggerEnter", a);
			}
			touching = now;
		}

		/// <summary>The body a collider moves with: its own object's, else the nearest parent's.</summary>
		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; }
			return null;
		}

		/// <summary>The boxes in the world: center and size scaled by lossyScale, never rotated.</summary>
		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 ca = a.transform.position + Vector3.Scale(a.center, a.transform.lossyScale), sa = Vector3.Scale(a.size, a.transform.lossyScale);
			Vector3 cb = b.transform.position + Vector3.Scale(b.center, b.transform.lossyScale), sb = Vector3.Scale(b.size, b.transform.lossyScale);
			return Mathf.Abs(ca.x - cb.x) * 2 < Mathf.Abs(sa.x) + Mathf.Abs(sb.x)
				&& Mathf.Abs(ca.y - cb.y) * 2 < Mathf.Abs(sa.y) + Mathf.Abs(sb.y)
				&& Mathf.Abs(ca.z - cb.z) * 2 < Mathf.Abs(sa.z) + Mathf.Abs(sb.z);
		}
	}
}
