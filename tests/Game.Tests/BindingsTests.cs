using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Key bindings from inputConfig.dat through UserControl, and the button prompts that follow the
/// pad or the keyboard, in the level reached from the title as a player reaches it.
/// </summary>
public class BindingsTests
{
	public BindingsTests()
	{
		Player.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
		// Space jumps, J and L move.
		File.WriteAllText(Application.persistentDataPath + "/inputConfig.dat", JsonUtility.ToJson(new InputConfig { jumpKey = KeyCode.Space, leftKey = KeyCode.J, rightKey = KeyCode.L }));
		Scenes.Register();
		SceneManager.LoadScene(Scenes.Title);
		Player.Frames(2);
		StartTests.Press(KeyCode.Space);
		Player.Frames(70);
		StartTests.Press(KeyCode.Space);
		Player.Frames(30);
	}

	[Fact]
	public void AReboundKeyMovesArminAndTheDefaultNoLonger()
	{
		Assert.Equal(Scenes.FirstLevel, SceneManager.GetActiveScene().name);
		float x = Engine.armin.transform.position.x;
		StartTests.Press(KeyCode.RightArrow, 30);
		Assert.Equal(x, Engine.armin.transform.position.x, 3);

		StartTests.Press(KeyCode.L, 30);
		Assert.True(Engine.armin.transform.position.x > x + 0.5f);
		x = Engine.armin.transform.position.x;

		// Left held, then right pressed too: the later press wins.
		InputDriver.Hold(KeyCode.J);
		Player.Frames(30);
		Assert.True(Engine.armin.transform.position.x < x);
		x = Engine.armin.transform.position.x;
		InputDriver.Hold(KeyCode.L);
		Player.Frames(40);
		Assert.True(Engine.armin.transform.position.x > x);
	}

	[Fact]
	public void TheDialoguePromptShowsThePadButtonOrTheKeyLastUsed()
	{
		DialogueEngine dialogue = Object.FindObjectOfType<DialogueEngine>();
		ButtonPrompt prompt = dialogue.buttonPrompt.GetComponent<ButtonPrompt>();
		Assert.False(dialogue.buttonPrompt.activeSelf);
		// The pad used while the prompt is hidden: it shows the pad's button when the line waits.
		InputDriver.HoldButton("Roll");
		Player.Frame();
		InputDriver.ReleaseButton("Roll");
		dialogue.state = DialogueEngine.DialogueState.Waiting;
		Player.Frame();
		Assert.True(dialogue.buttonPrompt.activeSelf);
		Assert.Same(GameSystem.buttonSpritesStatic[0], prompt.buttonSprite.sprite);
		Assert.False(prompt.backgroundSprite.enabled);

		// While it shows: a key flips it to the rebound jump key on its cap, the pad back again.
		StartTests.Press(KeyCode.C);
		Assert.Same(GameSystem.keyCodeSpritesStatic[11], prompt.buttonSprite.sprite);
		Assert.True(prompt.backgroundSprite.enabled);
		InputDriver.HoldButton("Roll");
		Player.Frame();
		Assert.Same(GameSystem.buttonSpritesStatic[0], prompt.buttonSprite.sprite);
		Assert.False(prompt.backgroundSprite.enabled);
	}
}
