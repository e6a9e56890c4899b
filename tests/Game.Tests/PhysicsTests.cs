/*
 * Tests the host's 2D physics on small scenes built in code rather than game levels. Box makes a
 * named box collider on a layer, and Walker makes a rigidbody whose box sits on a "Physics" child
 * and whose root carries a Heard recorder. Player.Build sets these up. The tests then step frames
 * and compare resting positions, velocities, contact normals, the ordered contact and trigger
 * messages, and raycast and overlap results filtered by layer masks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
	public PhysicsTests()
	{
		Player.Reset();
		// Only a reset and a new temporary save folder; no scenes are registered, since every test
		// builds its own objects.
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
	}

	/// <summary>Writes down the contact messages its object receives.</summary>
	class Heard : MonoBehaviour
	{
		/// <summary>
		/// Messages in arrival order, each naming the other collider. landing keeps the latest
		/// CollisionEnter so its contact normal can be checked.
		/// </summary>
		public readonly List<string> messages = new List<string>();
		public Collision2D landing;
		void OnCollisionEnter2D(Collision2D c) { messages.Add("CollisionEnter " + c.collider.name); landing = c; }
		void OnCollisionExit2D(Collision2D c) => messages.Add("CollisionExit " + c.collider.name);
		void OnTriggerEnter2D(Collider2D c) => messages.Add("Enter " + c.name);
		void OnTriggerStay2D(Collider2D c) => messages.Add("Stay " + c.name);
		void OnTriggerExit2D(Collider2D c) => messages.Add("Exit " + c.name);
	}

	static GameObject Box(string name, float x, float y, float width, float height, string layer = "Default")
	{
		GameObject g = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
		g.transform.position = new Vector3(x, y);
		g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return g;
	}

	/// <summary>A body with its solid box on a child named "Physics", as Armin has it.</summary>
	static Rigidbody2D Walker(float x, float y, string layer = "Default")
	{
		GameObject root = new GameObject("Walker");
		root.transform.position = new Vector3(x, y);
		Rigidbody2D body = root.AddComponent<Rigidbody2D>();
		// SetParent keeps the world position by default, so the child's box sits centred on the
		// root body.
		Box("Physics", x, y, 0.25f, 0.5f, layer).transform.SetParent(root.transform);
		root.AddComponent<Heard>();
		return body;
	}

	[Fact]
	public void ABodyDroppedOnAFloorLandsStaysAndBothHearIt()
	{
		Rigidbody2D body = null;
		Heard floor = null;
		Player.Build(() =>
		{
			floor = Box("Floor", 0, -0.5f, 4, 1).AddComponent<Heard>();
			body = Walker(0, 2);
		});

		Player.Frames(90);
		Player.Frames(60);

		// The floor's top is at y 0 (centre -0.5, height 1) and the walker's half-height is 0.25,
		// so it rests at y 0.25.
		Assert.Equal(0.25f, body.position.y, 3);
		Assert.Equal(0f, body.velocity.y);
		Heard walker = body.GetComponent<Heard>();
		// A single enter over 150 frames means the body settled without bouncing off and touching
		// down again.
		Assert.Equal(new[] { "CollisionEnter Floor" }, walker.messages);
		Assert.Equal(Vector2.up, walker.landing.contacts[0].normal);
		Assert.Equal(new[] { "CollisionEnter Physics" }, floor.messages);
		// Each side sees the contact normal pointing from the other: up for the walker, down for
		// the floor.
		Assert.Equal(Vector2.down, floor.landing.contacts[0].normal);

		body.velocity = new Vector2(0, 3);
		Player.Frames(5);

		Assert.Equal("CollisionExit Floor", walker.messages.Last());
		// An upward velocity of 3 lifts the body clear within five frames, and both sides hear the
		// exit.
		Assert.Equal("CollisionExit Physics", floor.messages.Last());
	}

	[Fact]
	public void TheLayerSettingsAndTriggersLetAPlayerBodyFallThroughToTheSolidPlatform()
	{
		Rigidbody2D body = null;
		Player.Build(() =>
		{
			Box("Ground", 0, -0.5f, 4, 1, "Platform");
			Box("OneWay", 0, 1, 4, 0.2f, "Platform_OneWay");
			Box("Zone", 0, 2, 4, 0.2f).GetComponent<BoxCollider2D>().isTrigger = true;
			// The body starts on PlayerPhysics above a trigger zone on Default, a Platform_OneWay
			// strip at y 1, and solid Platform ground.
			body = Walker(0, 3, "PlayerPhysics");
		});

		Player.Frames(120);

		Assert.Equal(0.25f, body.position.y, 3);
		// With the Stay messages filtered out, the body hears the zone and then the ground, and
		// nothing at all from the one-way strip it falls through, before resting at 0.25.
		Assert.Equal(new[] { "Enter Zone", "Exit Zone", "CollisionEnter Ground" }, body.GetComponent<Heard>().messages.Where(m => !m.StartsWith("Stay")));
	}

	[Fact]
	public void ABodyWalkedThroughATipHearsEnterStayExitAndTheTipShowsMeanwhile()
	{
		Rigidbody2D body = null;
		SpriteRenderer tip = null;
		Player.Build(() =>
		{
			GameObject g = Box("Tip", 2, 0, 1, 1);
			g.GetComponent<BoxCollider2D>().isTrigger = true;
			tip = g.AddComponent<SpriteRenderer>();
			g.AddComponent<Tip>();
			body = Walker(0, 0);
			body.gravityScale = 0;
			// With no gravity and x speed 3 from x 0, at 1/60 s a frame the body is at x 2 after
			// 40 frames, inside the 1x1 tip. After 100 frames it is at x 5, well past it.
			body.velocity = new Vector2(3, 0);
		});

		Player.Frames(40);
		Assert.True(tip.enabled && tip.color.a > 0);

		Player.Frames(60);
		Assert.True(tip.color.a <= 0);
		List<string> heard = body.GetComponent<Heard>().messages;
		Assert.True(heard.Count > 2);
		// Exactly one Enter, then only Stays, then one Exit, with nothing after the Exit.
		Assert.Equal(new[] { "Enter Tip" }.Concat(Enumerable.Repeat("Stay Tip", heard.Count - 2)).Append("Exit Tip"), heard);
	}

	[Theory]
	[InlineData("destroyed")]
	[InlineData("deactivated")]
	[InlineData("disabled")]
	[InlineData("not simulated")]
	public void ATouchingPairThatStopsTakingPartHearsItsExit(string how)
	{
		Rigidbody2D body = null;
		GameObject zone = null;
		Player.Build(() =>
		{
			zone = Box("Zone", 0, 0, 2, 2);
			zone.GetComponent<BoxCollider2D>().isTrigger = true;
			body = Walker(0, 0);
			body.gravityScale = 0;
		});
		// Three frames let the overlapping pair register its Enter before it is taken out of the
		// simulation.
		Player.Frames(3);

		if (how == "destroyed") Object.Destroy(zone);
		if (how == "deactivated") zone.SetActive(false);
		if (how == "disabled") zone.GetComponent<BoxCollider2D>().enabled = false;
		if (how == "not simulated") body.simulated = false;
		Player.Frames(3);

		List<string> heard = body.GetComponent<Heard>().messages;
		Assert.Equal("Exit Zone", heard.Last());
		// Whichever way the pair stops, the Exit comes last and is heard only once.
		Assert.Single(heard, "Exit Zone");
	}

	[Fact]
	public void RaysAndAreasFindTheGroundOnTheirLayers()
	{
		Rigidbody2D crate = null;
		Player.Build(() =>
		{
			Box("Ground", 0, -0.5f, 4, 1, "Platform");
			crate = Walker(1, 1, "Platform");
			// The crate is static, with its box on a Platform-layer child at (1, 1), in the way of
			// the rightward ray.
			crate.bodyType = RigidbodyType2D.Static;
		});
		int ground = LayerMask.GetMask("Platform");

		RaycastHit2D down = Physics2D.Raycast(new Vector2(0, 1), Vector2.down, 2, ground);
		RaycastHit2D right = Physics2D.Raycast(new Vector2(0, 1), Vector2.right, 2, ground);

		Assert.True(down);
		Assert.Equal("Ground", down.collider.name);
		Assert.Equal(new Vector2(0, 0), down.point);
		Assert.Equal(Vector2.up, down.normal);
		// The downward ray from (0, 1) meets the ground's top at (0, 0), one unit away; the
		// 0.9-long ray falls short of it.
		Assert.Equal(1f, down.distance, 4);
		// The hit reports the crate's root body transform, not the Physics child whose collider
		// was struck.
		Assert.Same(crate.transform, right.transform);
		Assert.False(Physics2D.Raycast(new Vector2(0, 1), Vector2.down, 0.9f, ground));
		Assert.False(Physics2D.Raycast(new Vector2(0, 1), Vector2.down, 2, LayerMask.GetMask("Walls")));
		// A thin area straddling y 0 overlaps the ground only through the Platform mask.
		Assert.Equal(new[] { "Ground" }, Physics2D.OverlapAreaAll(new Vector2(-0.07f, 0.01f), new Vector2(0.07f, -0.05f), ground).Select(c => c.name));
		Assert.Empty(Physics2D.OverlapAreaAll(new Vector2(-0.07f, 0.01f), new Vector2(0.07f, -0.05f), LayerMask.GetMask("Walls")));
	}
}
