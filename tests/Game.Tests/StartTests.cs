using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start: the title scene as the host builds it, driven by keys.
/// </summary>
public class StartTests
{
	public StartTests()
	{
		Level(Scenes.Title, 2);
	}

	/// <summary>A fresh run with its own save folder and the host's scenes registered: no item
	/// sequence left playing and no door to arrive at.</summary>
	internal static void Fresh()
	{
		Player.Reset();
		Engine.sequenceIsPlaying = false;
		Engine.spawnDoor = null;
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
		Scenes.Register();
	}

	/// <summary>A fresh run that loads the scene and runs the frames given.</summary>
	internal static void Level(string scene, int frames)
	{
		Fresh();
		SceneManager.LoadScene(scene);
		Player.Frames(frames);
	}

	internal static void Press(KeyCode key, int frames = 1)
	{
		InputDriver.Hold(key);
		Player.Frames(frames);
		InputDriver.Release(key);
		Player.Frame();
	}

	[Fact]
	public void NewGameGoesThroughTheControlsToTheFirstLevel()
	{
		Press(KeyCode.Z);
		Player.Frames(70);
		Assert.Equal(Scenes.Controls, SceneManager.GetActiveScene().name);

		Press(KeyCode.Z);
		Player.Frames(30);

		Assert.Equal(Scenes.FirstLevel, SceneManager.GetActiveScene().name);
		Assert.Same(GameObject.Find("Armin").GetComponent<ArminBehaviour>(), Engine.armin);
		Assert.Equal(50, GameObject.Find("HUD").GetComponent<HUD>().health_value_object.transform.localScale.x, 0);
		float x = Engine.armin.transform.position.x;
		Press(KeyCode.RightArrow, 30);
		Assert.True(Engine.armin.transform.position.x > x + 0.5f);
	}

	[Fact]
	public void LoadGameWithNoSaveStaysOnTheTitle()
	{
		Press(KeyCode.DownArrow);
		Assert.Equal("Load Game", Object.FindObjectOfType<MenuController>().focus.GetComponent<Text>().text);

		Press(KeyCode.Z);
		Player.Frames(70);

		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
	}
}
