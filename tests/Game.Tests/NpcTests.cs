/*
 * Exercises the townsfolk, the dogs and the props in the town, tavern and hall scenes. Each test
 * loads its scene through Load, moves Armin with Walk or StartTests.Press, then reads animation
 * sheet names through Sheet, positions, quest flags and dialogue text. Longer waits and fights go
 * through helpers in other test classes: LootTests.Read, CombatTests.Until and
 * Enemies2Tests.Fight. The constructor only resets the run, so each test picks its own scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The living scene as the host builds it: the town folk and dogs, the tavern dog, the bread man,
/// the torches and the book gag of the hall, the jump dust, the merchant's and the forge's menus.
/// </summary>
public class NpcTests
{
	public NpcTests()
	{
		StartTests.Fresh();
	}

	static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		// Gives the newly loaded scene three frames before the test looks anything up in it.
		Player.Frames(3);
	}

	static string Sheet(GameObject g)
	{
		// The name of the sheet currently held in the object's TelnorixAnimator.mySheet, which is
		// what the tests compare against names such as "s_walk".
		return g.GetComponent<TelnorixAnimator>().mySheet.name;
	}

	/// <summary>
	/// Runs until the town's touring bound moves t, gone beyond one bound (x -2 or 2), to the other.
	/// </summary>
	static void AssertWraps(Transform t, int frames)
	{
		float before = t.position.x;
		// A jump of 3 or more in one frame is taken as the wrap and ends the loop, and before then
		// still holds the last x from ahead of the jump. For example, before = 2.03 gives a sign
		// of 1, so the expected landing x is -2.
		for (int i = 0; i < frames && Mathf.Abs(t.position.x - before) < 3; i++)
		{
			before = t.position.x;
			Player.Frame();
		}
		Assert.Equal(-Mathf.Sign(before) * 2, t.position.x, 2);
	}

	static void Walk(KeyCode key, float untilX)
	{
		InputDriver.Hold(key);
		// Holds the key until Armin passes untilX in that direction (for right, x reaches untilX;
		// for any other key, x drops to it), for at most 300 frames. It does not assert that the
		// target was reached.
		for (int i = 0; i < 300 && (key == KeyCode.RightArrow ? Engine.armin.transform.position.x < untilX : Engine.armin.transform.position.x > untilX); i++)
		{
			Player.Frame();
		}
		InputDriver.Release(key);
	}

	[Fact]
	public void TouringCitizenWalksPastABoundWrapsAndStandsWhileItsSequencePlays()
	{
		Load("03_Town");
		// Program.Screen lists each object with its position and sheet, which here confirms the
		// Old Man's spawn point and idle pose.
		Assert.Contains("Old Man at (-5.00, -0.14) showing s_idle", Program.Screen());
		Transform tourist = GameObject.Find("Tourist").transform;
		AssertWraps(tourist, 400);

		// A one-event sequence built at run time, a popup with player control allowed, so the
		// tourist's own SequencePlayer can be seen pausing its walk.
		EventSequence chat = ScriptableObject.CreateInstance<EventSequence>();
		chat.allowPlayerControl = true;
		chat.events.Add(new GameEvent { kind = GameEvent.EventKind.Popup, continueAfter = 1 });
		tourist.GetComponent<SequencePlayer>().BeginSequence(chat);
		float x = tourist.position.x;
		Player.Frames(30);
		// Exact equality: the tourist did not move at all while the popup played.
		Assert.Equal(x, tourist.position.x);
		Assert.Equal("s_idle", Sheet(tourist.gameObject));
		Player.Frames(60);
		// Ninety frames after the sequence began, the tourist has taken up walking again.
		Assert.NotEqual(x, tourist.position.x);
		Assert.Equal("s_walk", Sheet(tourist.gameObject));
	}

	static bool Flag(string name)
	{
		return GameSystem.data.CheckQuestFlag(Resources.Load<QuestFlag>("QuestFlags/" + name));
	}

	[Fact]
	public void TouringDogWrapsAndTheTownTriggerPlaysFujisRunToTheTavernWithTheCameraOnHimThenSetsTheCommotion()
	{
		Load("03_Town");
		AssertWraps(GameObject.Find("Tour Dog").transform, 300);

		GameObject fuji = GameObject.Find("Fuji");
		CameraScript camera = Engine.camera.GetComponent<CameraScript>();
		// Walking to x 6.5 reaches the town trigger, and the 70 frames let its sequence move the
		// camera onto Fuji.
		Walk(KeyCode.RightArrow, 6.5f);
		Player.Frames(70);
		Assert.Same(fuji.transform, camera.focus);
		Assert.Equal("s_walk", Sheet(fuji));
		Assert.Equal("run", Sheet(GameObject.Find("Outside Doggo")));
		// Fuji is deactivated at the end of his run, near x 10. At that point the camera's focus
		// has returned to Armin and the dialogue line follows.
		CombatTests.Until(() => !fuji.activeSelf);
		Assert.Equal(10, fuji.transform.position.x, 1);
		Assert.Same(Engine.armin.transform, camera.focus);
		LootTests.Read("The dog ran into the tavern! What a commotion in there.");
		Assert.True(Flag("Commotion"));

		Load("03_Town");
		// After a reload Fuji is gone, so the run to the tavern plays only once.
		Assert.Null(GameObject.Find("Fuji"));
	}

	[Fact]
	public void TheOutsideDogSitsThroughItsPresetSheet()
	{
		Load("03_Town");
		// Single throws unless exactly one screen line describes the dog, so a missing or
		// duplicated dog also fails the test.
		string Look() => Program.Screen().Split('\n').Single(l => l.Contains("Outside Doggo at"));
		string first = Look();
		Assert.Contains("showing sit, frame 0", first);
		Player.Frames(10);
		// Ten frames after starting on frame 0 of sit, the dog's line has changed, so the preset
		// sheet is animating.
		Assert.NotEqual(first, Look());
	}

	[Fact]
	public void TheTavernDogShowsAfterTheCommotionWandersAndWhenArminComesBackIsFed()
	{
		Load("03_c04_Tavern");
		// Without the Commotion flag, the tavern has no Fuji.
		Assert.Null(GameObject.Find("Fuji"));

		GameSystem.data.SetQuestFlag(Resources.Load<QuestFlag>("QuestFlags/Commotion"), true);
		// The flag is set directly and the scene reloaded so the tavern is built with it.
		Load("03_c04_Tavern");
		Transform fuji = GameObject.Find("Fuji").transform;
		Player.Frames(300);
		Assert.NotEqual(2, fuji.position.x);
		Assert.Null(GameObject.Find("Doggo Trigger 2"));
		// Walking to x 3.6 starts the conversation that sets Return To Tavern.
		Walk(KeyCode.RightArrow, 3.6f);
		LootTests.Read("So you're the one behind all that barking. Skin and bones... I'll come back with something for you.");
		Assert.True(Flag("Return To Tavern"));

		Load("03_c04_Tavern");
		// With Return To Tavern set, Fuji is absent on load and appears only after Armin walks in
		// to x 1.5.
		Assert.Null(GameObject.Find("Fuji"));
		Walk(KeyCode.RightArrow, 1.5f);
		Player.Frames(10);
		Assert.NotNull(GameObject.Find("Fuji"));
		LootTests.Read("There you are, Fuji. The cook saved you a bowl. Eat up, boy.");
		Assert.True(Flag("Feed Fuji"));
		Player.Frame();
		// One frame after Feed Fuji is set, the second trigger is still absent.
		Assert.Null(GameObject.Find("Doggo Trigger 2"));
	}

	[Fact]
	public void TheBreadManThrowsALoafArminCatchesAndEats()
	{
		Load("03_c04_Tavern");
		Walk(KeyCode.RightArrow, 4.6f);
		StartTests.Press(KeyCode.UpArrow, 2);
		// Facing the bread man at x 4.6 and pressing up starts the throw; the wait ends once the
		// loaf is counted in the inventory.
		CombatTests.Until(() => GameSystem.data.CountItem("Bread Loaf") == 1);
		LootTests.Read("It's a Bread Loaf!");
		LootTests.Read("A whole loaf, still warm. Restores 100 health and 100 energy.");

		Life life = Engine.player.GetComponent<Life>();
		life.health = 10;
		Player.Frames(30);
		InputDriver.Hold(KeyCode.D);
		Player.Frames(12);
		StartTests.Press(KeyCode.Z);
		Player.Frames(40);
		InputDriver.Release(KeyCode.D);
		// Starting from 10, eating the 100-health loaf (Z pressed while D is held) ends at 100 and
		// not 110.
		Assert.Equal(100, life.health);
	}

	[Fact]
	public void TheGagTriggerPlaysTheFloatingBooksGag()
	{
		Load("07_Athenaeum_Hall");
		GameObject book = GameObject.Find("Floating Book");
		Walk(KeyCode.RightArrow, 4.6f);
		// The three waits must succeed in order: pull_out, then put_away, then fly.
		CombatTests.Until(() => Sheet(book) == "pull_out");
		CombatTests.Until(() => Sheet(book) == "put_away");
		CombatTests.Until(() => Sheet(book) == "fly");
	}

	[Fact]
	public void TorchSnuffedByAHitRelightsAndTheEvilOnePutsTheLightsOutAndSpawnsItsDhust()
	{
		Load("07_Athenaeum_Hall");
		// All torches are gathered right after loading, before any of them changes.
		Torch[] torches = Object.FindObjectsOfType<Torch>();
		GameObject first = GameObject.Find("Torch 1");
		Player.Frames(30);
		StartTests.Press(KeyCode.X, 2);
		Player.Frames(12);
		// A two-frame X press snuffs Torch 1, and after 120 more frames it is lit again.
		Assert.Equal("s_snuff", Sheet(first));
		Player.Frames(120);
		Assert.Equal("s_light", Sheet(first));

		// The evil torch is the one already showing its s_evil_loop sheet on load.
		Torch evil = torches.First(t => Sheet(t.gameObject) == "s_evil_loop");
		Walk(KeyCode.RightArrow, evil.transform.position.x);
		Player.Frames(20);
		// Reaching the evil torch raises the Lights Out overlay to alpha 0.85, snuffs every torch
		// and wakes its dhust in s_spawn, which it leaves within 40 frames.
		Assert.Equal(0.85f, GameObject.Find("Lights Out").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.All(torches, t => Assert.Contains(Sheet(t.gameObject), new[] { "s_snuff", "s_evil_snuff" }));
		Assert.True(evil.dhust.gameObject.activeSelf);
		Assert.Equal("s_spawn", Sheet(evil.dhust.gameObject));
		Player.Frames(40);
		Assert.NotEqual("s_spawn", Sheet(evil.dhust.gameObject));

		// Armin slays the dhust that came up behind him: the lights come back on.
		Enemies2Tests.Fight(evil.dhust.gameObject, () => !evil.dhust.gameObject.activeSelf);
		Player.Frames(20);
		// Once the dhust is killed, the overlay clears and every torch shows a lit sheet.
		Assert.Equal(0, GameObject.Find("Lights Out").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.All(torches, t => Assert.Contains(Sheet(t.gameObject), new[] { "s_light", "s_loop" }));
	}

	[Fact]
	public void EachJumpRaisesDustFromTheEffectPoolAndASkidRaisesItFlipped()
	{
		Load("03_Town");
		Player.Frames(30);
		Transform pool = GameObject.Find("Animation Effects").transform;
		for (int jump = 0; jump < 2; jump++)
		{
			StartTests.Press(KeyCode.Z, 2);
			// The dust comes from the Animation Effects pool, and Single requires exactly one
			// active child right after a jump.
			GameObject dust = pool.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject;
			Assert.Equal("s_jump_dust", Sheet(dust));
			Assert.Equal(new Vector3(0, -0.15f), dust.transform.position);
			Player.Frames(60);
			Assert.False(dust.activeSelf);
		}
		// After two jumps the pool still has one child, so the second jump reused the same dust
		// object.
		Assert.Equal(1, pool.childCount);

		// Running left, then pressing right: the skid's dust is flipped left to right.
		StartTests.Press(KeyCode.LeftArrow, 40);
		StartTests.Press(KeyCode.RightArrow);
		// Contains rather than Single, because other pooled effects may be active during the skid.
		Assert.Contains(pool.Cast<Transform>(), t => t.gameObject.activeSelf && Sheet(t.gameObject) == "s_skid_dust" && t.GetComponent<SpriteRenderer>().flipX);
	}

	[Fact]
	public void BertaAndTheWorkTableOpenTheirMenus()
	{
		// Each menu gets a fresh town load. Walking left to the stand, pressing up and waiting 30
		// frames must open the named menu with Time.timeScale at 0.
		foreach ((float x, string menu) in new[] { (-1.2f, "Merchant Menu"), (-2.5f, "Forge Menu") })
		{
			Load("03_Town");
			Player.Frames(30);
			Walk(KeyCode.LeftArrow, x);
			StartTests.Press(KeyCode.UpArrow, 2);
			Player.Frames(30);
			Assert.Equal(menu, Engine.activeMenu.name);
			Assert.Equal(0, Time.timeScale);
		}
	}
}
