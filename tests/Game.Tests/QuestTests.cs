/*
 * Plays the Fetch Fuji quest from the gate through the square and Rupert's timed chase, then the
 * parry tutorial and the journal's quest page. Checks cover quest flags, questLog states, scene
 * changes and journal text. Flag and Fuji load assets by path, Load gives a scene three frames,
 * and Text reads a UI Text by its object's name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Quests and their flags in the quest levels as the host builds them, and the journal's pages.
/// </summary>
public class QuestTests
{
	public QuestTests()
	{
		StartTests.Fresh();
	}

	static QuestFlag Flag(string name) => Resources.Load<QuestFlag>("Quests/Flags/" + name);
	static Quest Fuji => Resources.Load<Quest>("Quests/Fetch Fuji");

	static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Player.Frames(3);
	}

	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

	[Fact]
	public void WalkingIntoTheNoticeStartsTheQuestAndCatchingFujiCompletesIt()
	{
		Load(Scenes.QuestGate);
		StartTests.Press(KeyCode.RightArrow, 45);
		Assert.True(GameSystem.data.CheckQuestFlag(Flag("Fuji Ran Off")));
		// Walking into the notice both sets the flag and marks the quest Started.
		Assert.Equal(QuestStatus.Started, GameSystem.data.questLog[Fuji]);

		StartTests.Press(KeyCode.Return);
		Assert.Equal("Find Rupert in the square.", Text("Memo"));
		// With one flag set, completion is that flag's share of all quest flags, truncated: with
		// 40 flags, 2.5 becomes "2%".
		Assert.Equal((int)(100f / GameSystem.sLib.allQuestFlags.Length) + "%", Text("Completion"));
		// Past the items page to the quests.
		StartTests.Press(KeyCode.D);
		StartTests.Press(KeyCode.D);
		Assert.Null(GameObject.Find("Journal"));
		// The first slot shows Fetch Fuji as Started, the second slot is empty, and the index
		// reads one page of one.
		Assert.Equal(new[] { "Fetch Fuji", "Started", "", "1 / 1" }, new[] { "Quest 1", "State 1", "Quest 2", "Index" }.Select(Text));
		StartTests.Press(KeyCode.Return);

		StartTests.Press(KeyCode.RightArrow, 60);
		Player.Frames(40);
		// Walking on from the gate reaches the square, where Fuji is present now that the quest is
		// running.
		Assert.Equal(Scenes.QuestSquare, SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("Fuji"));

		StartTests.Press(KeyCode.RightArrow, 40);
		Player.Frames(110);
		Assert.True(GameSystem.data.CheckQuestFlag(Flag("Chase Fuji")));
		StartTests.Press(KeyCode.RightArrow, 100);
		// Running on after the chase starts catches Fuji and completes the quest; 80 frames later
		// he is gone.
		Assert.Equal(QuestStatus.Completed, GameSystem.data.questLog[Fuji]);
		Player.Frames(80);
		Assert.Null(GameObject.Find("Fuji"));

		// Back in the square later (a load, say), the caught dog is no failure.
		Load(Scenes.QuestSquare);
		Assert.False(GameSystem.data.CheckQuestFlag(Flag("Failed to Catch Fuji")));
	}

	[Fact]
	public void FujiIsNotInTheSquareBeforeTheQuestBegins()
	{
		Load(Scenes.QuestSquare);
		Assert.Null(GameObject.Find("Fuji"));
	}

	[Fact]
	public void RupertsPatienceRunsOutOnceFifteenSecondsIntoTheChase()
	{
		Load(Scenes.QuestSquare);
		// Sets the starting flag directly instead of walking through the gate.
		GameSystem.data.SetQuestFlag(Flag("Fuji Ran Off"), true);
		SequencePlayer rupert = GameObject.Find("Rupert").GetComponent<SequencePlayer>();
		StartTests.Press(KeyCode.RightArrow, 50);
		Player.Frames(40);
		Assert.True(InteractionTests.Bubble("Fuji ran east! Catch him, and be quick about it."));
		Player.Frames(60);
		Assert.True(GameSystem.data.CheckQuestFlag(Flag("Chase Fuji")));

		Player.Frames(800);
		Assert.False(GameSystem.data.CheckQuestFlag(Flag("Failed to Catch Fuji")));
		Player.Frames(100);
		// The failure flag is still unset 800 frames after the chase check but set 100 frames
		// later, bracketing the 900 frames that fifteen seconds make at 60 a second.
		Assert.True(GameSystem.data.CheckQuestFlag(Flag("Failed to Catch Fuji")));
		Assert.Equal("Rupert_Patience", rupert.currentSequence.name);
		Assert.True(InteractionTests.Bubble("Too slow! I'll fetch him myself."));
		Player.Frames(120);
		Assert.False(rupert.isPlaying);
		Assert.True(Engine.armin.playerControl);
		// After Rupert's patience sequence ends, control returns to Armin, and his bubble clears
		// within another 60 frames.
		Player.Frames(60);
		Assert.False(InteractionTests.Bubble("Too slow! I'll fetch him myself."));
	}

	[Fact]
	public void TheParryTutorialReloadsOnAMissAndLeadsIntoTheWatchtowerOnAGuard()
	{
		Load(Scenes.WatchtowerTutorial);
		// No guard when the tutor strikes: the tutorial starts over.
		StartTests.Press(KeyCode.RightArrow, 40);
		Player.Frames(200);
		Assert.Equal(0, Engine.armin.transform.position.x, 2);
		// Without a guard, 200 frames later Armin is back at x 0 in the same scene, so the
		// tutorial reloaded.
		Assert.Equal(Scenes.WatchtowerTutorial, SceneManager.GetActiveScene().name);

		StartTests.Press(KeyCode.RightArrow, 40);
		// Guarding just before the strike.
		Player.Frames(98);
		InputDriver.Hold(KeyCode.DownArrow);
		StartTests.Press(KeyCode.X, 2);
		// Down held with a two-frame X press makes the guard; all keys are released so none
		// carries into the scene change.
		InputDriver.ReleaseAll();
		Player.Frames(100);
		Assert.Equal(Scenes.WatchtowerInterior, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheQuestPageCountsAPageForEachEightQuestsOrPart()
	{
		Load(Scenes.QuestGate);
		// Nine quests in the log.
		for (int i = 0; i < 8; i++)
		{
			// Each CreateInstance is a distinct key, so Add never meets a duplicate.
			GameSystem.data.questLog.Add(ScriptableObject.CreateInstance<Quest>(), QuestStatus.Unknown);
		}
		StartTests.Press(KeyCode.Return);
		StartTests.Press(KeyCode.D);
		StartTests.Press(KeyCode.D);
		// Nine quests at eight per page round up to two pages.
		Assert.Equal("1 / 2", Text("Index"));
	}
}
