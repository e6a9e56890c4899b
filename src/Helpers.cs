using UnityEngine;

/// <summary>
/// Shared input enums and the small easing, snapping and aiming sums the scripts use.
/// </summary>
public static class Helpers
{
	public enum H_Input { None, Left, Right }

	public enum V_Input { None, Up, Down }

	/// <summary>
	/// Moves current toward target by amount, but only on every steps-th frame, so fades and
	/// glides advance in visible steps; it never passes the target.
	/// </summary>
	public static float Step(float current, float target, float amount, int steps)
	{
		if (Time.frameCount % steps != 0)
		{
			return current;
		}
		return Mathf.MoveTowards(current, target, amount);
	}

	/// <summary>
	/// Covers the given fraction of the remaining distance, so the value slows as it arrives.
	/// </summary>
	public static float EaseDecel(float current, float target, float fraction)
	{
		return current + (target - current) * fraction;
	}

	/// <summary>
	/// As EaseDecel, but each step is at least minStep, so the value reaches the target exactly.
	/// </summary>
	public static float EaseDecel(float current, float target, float fraction, float minStep)
	{
		float step = Mathf.Max(Mathf.Abs(target - current) * fraction, minStep);
		return Mathf.MoveTowards(current, target, step);
	}

	/// <summary>
	/// Snaps x and y to the 0.01 unit pixel grid of sprites drawn at 100 pixels a unit.
	/// </summary>
	public static Vector3 PixelPerfect(Vector3 position)
	{
		return new Vector3(Mathf.Round(position.x * 100f) / 100f, Mathf.Round(position.y * 100f) / 100f, position.z);
	}

	/// <summary>
	/// A texture holding just the sprite's pixels, mirrored left to right when flipX is set.
	/// </summary>
	public static Texture2D GetTextureFromSprite(Sprite sprite, bool flipX)
	{
		Rect r = sprite.textureRect;
		int width = (int)r.width;
		int height = (int)r.height;
		Texture2D texture = new Texture2D(width, height);
		texture.filterMode = FilterMode.Point;
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int sourceX = flipX ? width - 1 - x : x;
				texture.SetPixel(x, y, sprite.texture.GetPixel((int)r.x + sourceX, (int)r.y + y));
			}
		}
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// The launch velocities of the given speed that carry a projectile from start to target under
	/// gravity (a positive number, pulling down y): s0 the low arc, s1 the high one. Returns how
	/// many there are, 0 when the target is out of reach, when both are left at zero.
	/// </summary>
	public static int solve_ballistic_arc(Vector3 start, float speed, Vector3 target, float gravity, out Vector3 s0, out Vector3 s1)
	{
		s0 = Vector3.zero;
		s1 = Vector3.zero;

		Vector3 diff = target - start;
		Vector3 across = new Vector3(diff.x, 0f, diff.z);
		float x = across.magnitude;
		float y = diff.y;
		float v2 = speed * speed;

		// tan(angle) = (v^2 +- sqrt(v^4 - g(g x^2 + 2 y v^2))) / (g x)
		float under = v2 * v2 - gravity * (gravity * x * x + 2f * y * v2);
		if (under < 0f || x == 0f || gravity == 0f)
		{
			return 0;
		}

		float root = Mathf.Sqrt(under);
		float lowAngle = Mathf.Atan2(v2 - root, gravity * x);
		float highAngle = Mathf.Atan2(v2 + root, gravity * x);
		Vector3 direction = across / x;

		s0 = direction * Mathf.Cos(lowAngle) * speed + Vector3.up * Mathf.Sin(lowAngle) * speed;
		s1 = direction * Mathf.Cos(highAngle) * speed + Vector3.up * Mathf.Sin(highAngle) * speed;

		return root > 0f ? 2 : 1;
	}
}
