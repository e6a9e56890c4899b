/*
 * Plays the interaction level through keys and frame waits, checking the dialogue box, the
 * portraits on the two bookmarks, the popup bubbles, quest flags and music. The constructor loads
 * the level and caches the text area, the name label and the DialogueEngine. Proceed and Until
 * wait on the game's state for a bounded number of frames rather than a fixed count. Bubble finds
 * a popup by its text, but only while it is visible.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The interaction level as the host builds it: the elder's Prompt pressed, the crow's Prompt
/// walked into, the well (an Interest), and the dialogue's pages.
/// </summary>
public class InteractionTests
{
	/// <summary>
	/// These are cached from the scene the constructor loads; after its reload, the elder test
	/// looks TextArea up again by name instead of using this field.
	/// </summary>
	readonly Text area, label;
	readonly DialogueEngine dialogue;

	public InteractionTests()
	{
		StartTests.Level(Scenes.Interaction, 3);
		area = GameObject.Find("TextArea").GetComponent<Text>();
		label = GameObject.Find("NameLabel").GetComponent<Text>();
		dialogue = GameObject.Find("GameText").GetComponent<DialogueEngine>();
	}

	/// <summary>Waits for the whole line to be out, then presses Jump to go on.</summary>
	void Proceed()
	{
		// A Z press while the line is still typing completes the line instead of moving on, as the
		// elder test shows, so Proceed waits for Waiting first.
		Assert.True(Until(() => dialogue.state == DialogueEngine.DialogueState.Waiting));
		StartTests.Press(KeyCode.Z);
	}

	static bool Until(Func<bool> done, int frames = 600)
	{
		// The final done() call tells the caller whether the condition held by the end. It returns
		// false only if the frame cap of 600 by default ran out first.
		for (int i = 0; i < frames && !done(); i++) Player.Frame();
		return done();
	}

	static string Portrait(string bookmark) => GameObject.Find(bookmark).GetComponentInChildren<SpriteRenderer>().sprite.name;

	/// <summary>
	/// The alpha &gt; 0 check keeps a faded bubble from counting, which lets the crow test wait for
	/// the caws to fade.
	/// </summary>
	internal static bool Bubble(string text) => UnityEngine.Object.FindObjectsOfType<PopupTextBox>().Any(b => b.text.text == text && b.text.color.a > 0);

	[Fact]
	public void TheElderGreetsArminGivesHisFlagAndThenPlaysHisSecondSequence()
	{
		QuestFlag met = Resources.Load<QuestFlag>("Quests/Flags/Met_Elder");
		StartTests.Press(KeyCode.RightArrow, 55);
		// Precision 2 compares to two decimal places: Caption 2 is expected fully shown after 55
		// frames of walking right.
		Assert.Equal(1, GameObject.Find("Caption 2").GetComponent<Text>().color.a, 2);
		StartTests.Press(KeyCode.UpArrow);

		// Armin walks to the stand beside the prompt; the elder steps toward him, a sound plays, his line types out.
		Assert.True(Until(() => label.text == "Elder:"));
		Assert.Equal(1.0f, Engine.armin.transform.position.x, 0.05f);
		Assert.False(Engine.armin.playerControl);
		Assert.True(GameObject.Find("Elder").transform.position.x < 1.15f);
		Assert.Contains(Engine.SFXSource1.played, c => c != null && c.name == "Elder_Hum");
		Assert.Equal("Elder_Happy", Portrait("Right_Bookmark"));
		Player.Frames(20);
		string line = "Welcome to the village, young one. Few travellers come this way since the bridge fell.";
		// Part way through typing, the text must be longer than 2 characters, shorter than the
		// full line, and a prefix of it.
		Assert.True(area.text.Length > 2 && area.text.Length < line.Length && line.StartsWith(area.text));
		StartTests.Press(KeyCode.Z);
		Assert.Equal(line, area.text);

		Proceed();
		Assert.True(Until(() => label.text == "Armin:"));
		Assert.Equal("Armin_Keen", Portrait("Left_Bookmark"));
		Proceed();
		Assert.True(Until(() => label.text == "Elder:"));
		Assert.Equal("Elder_Confused", Portrait("Right_Bookmark"));
		Proceed();

		// The Message shakes the camera (keeping its depth behind Armin), then the popup rises.
		Assert.True(Until(() => Bubble("Off you go!")));
		// During the shake the camera must keep z at -10.
		Assert.Equal(-10, Camera.main.transform.position.z);
		// The flag is not yet set when the popup shows; it must be set by the time control
		// returns.
		Assert.False(GameSystem.data.CheckQuestFlag(met));
		Assert.True(Until(() => Engine.armin.playerControl));
		Assert.True(GameSystem.data.CheckQuestFlag(met));
		// Both tabs went down with the last line.
		Assert.All(new[] { "Left_Bookmark", "Right_Bookmark" }, b => Assert.True(GameObject.Find(b).transform.localPosition.y < 0));
		Assert.False(Engine.sequenceIsPlaying);

		StartTests.Press(KeyCode.UpArrow);
		Assert.True(Until(() => area.text == "East, along the river."));
		Assert.Equal("Elder_Neutral", Portrait("Right_Bookmark"));
		Proceed();
		Assert.True(Until(() => Engine.armin.playerControl));

		// Back in the level, the elder's prompt without a ButtonPrompt child is pressed all the same.
		SceneManager.LoadScene(Scenes.Interaction);
		Player.Frame();
		// Removing the ButtonPrompt child shows that pressing Up still starts the elder's second
		// sequence without it.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("Elder").transform.Find("Prompt/ButtonPrompt").gameObject);
		StartTests.Press(KeyCode.RightArrow, 40);
		StartTests.Press(KeyCode.UpArrow);
		Assert.True(Until(() => GameObject.Find("TextArea").GetComponent<Text>().text == "East, along the river."));
	}

	[Fact]
	public void WithTheFlagGivenBeforeTheSceneLoadsTheCrowCawsItsFlaggedLineAsArminWalksIn()
	{
		GameSystem.data.SetQuestFlag(Resources.Load<QuestFlag>("Quests/Flags/Met_Elder"), true);
		SceneManager.LoadScene(Scenes.Interaction);
		Player.Frames(3);

		InputDriver.Hold(KeyCode.RightArrow);
		Assert.True(Until(() => Bubble("Caw! A friend of the elder!"), 200));
		Assert.True(Engine.armin.playerControl);
	}

	[Fact]
	public void TheCrowsCawsRiseAsArminStopsByItAndFade()
	{
		StartTests.Press(KeyCode.RightArrow, 105);
		Assert.True(Until(() => Bubble("Caw!") && Bubble("Caw caw!")));
		Assert.True(Until(() => !Bubble("Caw!") && !Bubble("Caw caw!")));
	}

	[Fact]
	public void TheWellPlaysItsMusicOnceWaitsOutItsAutomationAndLoadsItsScene()
	{
		StartTests.Press(KeyCode.LeftArrow, 55);
		Assert.True(GameObject.Find("Tip").GetComponent<SpriteRenderer>().enabled);
		StartTests.Press(KeyCode.UpArrow);
		Assert.True(Until(() => label.text == "Armin:"));
		AudioSource music = Engine.musicSource;
		// The level music and then the Well music have each played once; the later count of 2
		// shows that neither was played again.
		Assert.Equal(new[] { "Interaction", "Well" }, music.played.Select(c => c.name));

		Proceed();
		Assert.True(Until(() => SceneManager.GetActiveScene().name == Scenes.FirstLevel, 120));
		Assert.Equal(2, music.played.Count);
	}

	[Fact]
	public void ALineTypesIntoPagesOfTwoHundredCharacters()
	{
		// The line is 201 characters long: 200 Advance calls fill the first page with 'a', and one
		// more turns to a page holding only "b".
		GameEvent e = new GameEvent { kind = GameEvent.EventKind.Dialogue, dialogueCharacter = Resources.Load<DialogueCharacter>("Characters/Elder"), dialogue = new string('a', 200) + "b" };
		dialogue.Play(Engine.systemSequencePlayer, e);
		for (int i = 0; i < 200; i++) dialogue.Advance();
		Assert.Equal(new string('a', 200), area.text);
		dialogue.Advance();
		Assert.Equal("b", area.text);
	}
}
