/*
 * Walks Armin through doors by holding arrow keys and pressing Up, then checks the active scene,
 * his position, the music, the camera colour and the SceneFader's alpha. Each test starts fresh in
 * the first level, three frames after loading. WalkTo is the shared helper: it walks him to a
 * named door, then lets him settle before the test presses Up or waits on a door that moves him by
 * itself.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Doors in the scenes as the host builds them: the hub's door to "02_Doors", the doors inside it,
/// and a scene that moves on by itself.
/// </summary>
public class DoorTests
{
	public DoorTests()
	{
		StartTests.Fresh();
		SceneManager.LoadScene(Scenes.FirstLevel);
		Player.Frames(3);
	}

	/// <summary>
	/// Read fresh on every use, so after a scene change it gives the current Engine.armin's
	/// position.
	/// </summary>
	static Vector3 Armin => Engine.armin.transform.position;

	/// <summary>
	/// The fader is looked up by name on each read, so this finds the one in whichever scene is
	/// active.
	/// </summary>
	static float FaderAlpha => GameObject.Find("SceneFader").GetComponent<SpriteRenderer>().color.a;

	static void AssertAt(float x, float y)
	{
		// The 0.001 tolerance lets float positions be compared after physics steps.
		Assert.Equal(x, Armin.x, 0.001f);
		Assert.Equal(y, Armin.y, 0.001f);
	}

	/// <summary>
	/// Walks Armin to the door, or until a door takes his control.
	/// </summary>
	static void WalkTo(string door)
	{
		float x = GameObject.Find(door).transform.position.x;
		// Direction comes from the door's x compared with Armin's. For example, a door at 5 with
		// Armin at 2 holds Right.
		KeyCode key = x > Armin.x ? KeyCode.RightArrow : KeyCode.LeftArrow;
		InputDriver.Hold(key);
		// Stops on the first of three conditions: the 1200-frame cap, being within 0.05 of the
		// door's x, or playerControl turning false because a door took over. Armin at 4.96 with
		// the door at 5 takes no frame at all.
		for (int i = 0; i < 1200 && Mathf.Abs(Armin.x - x) > 0.05f && Engine.armin.playerControl; i++) Player.Frame();
		InputDriver.Release(key);
		// Ten frames after the release let him come to rest before any Up press.
		Player.Frames(10);
	}

	[Fact]
	public void ArminTakesTheHubDoorToItsDoorInTheNextSceneThenADoorInThatScene()
	{
		Engine.armin.transform.position = new Vector3(20, -0.02f);
		WalkTo("Door to 02_Doors");
		StartTests.Press(KeyCode.UpArrow, 2);
		// 26 frames after Up the fader is fully opaque, and after 34 more the new scene has loaded
		// with the fader cleared again.
		Player.Frames(26);
		Assert.Equal(1, FaderAlpha);
		Player.Frames(34);

		Assert.Equal(Scenes.DoorsLevel, SceneManager.GetActiveScene().name);
		AssertAt(-4, -0.02f);
		Assert.Equal("Doors", Engine.musicSource.clip.name);
		Assert.True(Engine.musicSource.isPlaying);
		Assert.Equal(new Color(0.3f, 0.2f, 0.2f), Engine.camera.backgroundColor);
		Assert.Equal(0, FaderAlpha);

		WalkTo("Lower Door");
		StartTests.Press(KeyCode.UpArrow, 2);
		// A door within the same scene is given 90 frames to move him, clear the fader and hand
		// control back.
		Player.Frames(90);
		AssertAt(3, 1.18f);
		Assert.Equal(0, FaderAlpha);
		Assert.True(Engine.armin.playerControl);
	}

	[Fact]
	public void AKillInALevelBehindADoorDropsCoinsThatArminPicksUp()
	{
		Engine.armin.transform.position = new Vector3(28.5f, -0.02f);
		WalkTo("Door to 07_Enemies");
		StartTests.Press(KeyCode.UpArrow, 2);
		Player.Frames(60);
		Assert.Equal(Scenes.EnemiesLevel, SceneManager.GetActiveScene().name);

		// Past the ledge, at the hedgehog.
		Engine.armin.transform.position = new Vector3(4.2f, -0.02f);
		GameObject hedgehog = GameObject.Find("Hedgehog");
		Enemies2Tests.Fight(hedgehog, () => !hedgehog.activeSelf);
		CombatTests.Until(() => GameSystem.data.money > 0, 600);
	}

	[Fact]
	public void AnAutomaticDoorGoesOnTouchAndAPressedOneWaitsForUp()
	{
		SceneManager.LoadScene(Scenes.DoorsLevel);
		Player.Frames(3);
		WalkTo("Lower Door");
		Player.Frames(60);
		// No Up is pressed here, so after 60 frames he is expected to be still near x 0 rather
		// than taken through the Lower Door.
		Assert.Equal(0, Armin.x, 0.1f);

		WalkTo("East Exit");
		Player.Frames(60);
		Assert.Equal(Scenes.FirstLevel, SceneManager.GetActiveScene().name);
		AssertAt(21, -0.02f);
	}

	[Fact]
	public void EveryLevelHasADoorInAndAWayBackAndPlaysItsOwnMusic()
	{
		(string door, string scene, string music)[] way = {
			("Door to 02_Prologue", Scenes.Prologue, "Prologue"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 07_Athenaeum_Hall", Scenes.AthenaeumHall, "Athenaeum"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 05_Loot", Scenes.LootLevel, "Loot"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 06_Forge", Scenes.ForgeLevel, "Forge"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 02_Interaction", Scenes.Interaction, "Interaction"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 07_Enemies", Scenes.EnemiesLevel, "Enemies"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 03_Town", Scenes.Town, "Town"), ("Door to 03_c04_Tavern", Scenes.Tavern, "Tavern"),
			("Door to 03_Town", Scenes.Town, "Town"), ("Door to 01_Start", Scenes.FirstLevel, "Start"),
			("Door to 04_Quests", Scenes.QuestGate, "Quests"), ("To Square", Scenes.QuestSquare, "Quests"),
			("Door to 04_Quests", Scenes.QuestGate, "Quests"), ("Door to 04_1_Watchtower_Interior", Scenes.WatchtowerInterior, "Watchtower"),
			("Door to 04_2_Watchtower_Tutorial", Scenes.WatchtowerTutorial, "Watchtower"),
			("Door to 04_1_Watchtower_Interior", Scenes.WatchtowerInterior, "Watchtower"), ("Door to 04_Quests", Scenes.QuestGate, "Quests"),
		};
		foreach (var (door, scene, music) in way)
		{
			// Each leg starts 0.3 left of and 0.32 above its door, in the scene the previous leg
			// reached, so the route only works in this order.
			Engine.armin.transform.position = GameObject.Find(door).transform.position + new Vector3(-0.3f, 0.32f);
			WalkTo(door);
			StartTests.Press(KeyCode.UpArrow, 2);
			Player.Frames(60);
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
			Assert.Equal(music, Engine.musicSource.clip.name);
			Assert.True(Engine.musicSource.isPlaying);
		}
	}

	[Fact]
	public void TheDemoEndLeadsOnToTheFirstLevelOnceItsTimeIsUpAndPlayGoesOn()
	{
		SceneManager.LoadScene(Scenes.DemoEnd);
		// The demo end must still be active at frame 290 and must have moved on by frame 310.
		Player.Frames(290);
		Assert.Equal(Scenes.DemoEnd, SceneManager.GetActiveScene().name);
		Player.Frames(20);
		Assert.Equal(Scenes.FirstLevel, SceneManager.GetActiveScene().name);
		float x = Armin.x;
		// Moving more than 0.5 to the right shows that control came back after the automatic
		// change.
		StartTests.Press(KeyCode.RightArrow, 30);
		Assert.True(Armin.x > x + 0.5f);
	}
}
