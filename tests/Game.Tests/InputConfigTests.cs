/*
 * Checks how InputConfig loads and saves. Each test gets its own new temporary persistentDataPath,
 * so a config file from one test is never read by another. Parallel runs are turned off for the
 * assembly because the tests share static state.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InputConfigTests
{
	public InputConfigTests()
	{
		Player.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
	}

	string ConfigFile => Application.persistentDataPath + "/inputConfig.dat";

	[Fact]
	public void WithNoFileTheDefaultsAreUsedAndWritten()
	{
		InputConfig.LoadConfig();

		Assert.Equal(KeyCode.Z, InputConfig.config.jumpKey);
		Assert.Equal(KeyCode.Return, InputConfig.GetKeyCodeFromButton(InputConfig.InputButton.menu));
		// 122 is KeyCode.Z's numeric value, so the default file stores jumpKey as that number.
		Assert.Contains("\"jumpKey\":122", File.ReadAllText(ConfigFile));
	}

	[Fact]
	public void ASavedKeyIsReadBack()
	{
		InputConfig.config = new InputConfig { jumpKey = KeyCode.Space };
		InputConfig.SaveConfig();
		// Clearing the config before the load forces the values to come from the saved file.
		InputConfig.config = null;

		InputConfig.LoadConfig();

		Assert.Equal(KeyCode.Space, InputConfig.GetKeyCodeFromButton(InputConfig.InputButton.jump));
		Assert.Equal(KeyCode.X, InputConfig.config.attackKey);
	}

	[Fact]
	public void AMalformedFileFallsBackToDefaultsAndIsRewritten()
	{
		File.WriteAllText(ConfigFile, "{ not json");

		InputConfig.LoadConfig();

		Assert.Equal(KeyCode.Z, InputConfig.config.jumpKey);
		Assert.Equal(KeyCode.UpArrow, JsonUtility.FromJson<InputConfig>(File.ReadAllText(ConfigFile)).upKey);
	}
}
