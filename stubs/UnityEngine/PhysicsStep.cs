// Stand-in for the engine's 2D physics step: bodies move by velocity under gravity and drag.
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics2D
	{
		internal static void Reset() { }
		internal static void Forget(Component c) { }

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated && b.bodyType != RigidbodyType2D.Static))
			{
				if (body.bodyType == RigidbodyType2D.Dynamic)
				{
					body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
					body.velocity *= 1 / (1 + dt * body.drag);
				}
				body.force = Vector2.zero;
				body.position += body.velocity * dt;
			}
		}
	}
}
