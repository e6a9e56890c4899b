/*
 * Saves a game from the journal holding a chest apple, money, a quest flag and a known design,
 * then resets the player and loads the save through the title's second menu entry. It then checks
 * that each piece came back. The constructor starts every test at the loot level after 20 frames.
 */
using System.IO;
using System.Linq;
using Insignia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Saving from the journal and loading from the title, with a fresh start between.
/// </summary>
public class SaveTests
{
	public SaveTests()
	{
		StartTests.Level(Scenes.LootLevel, 20);
	}

	[Fact]
	public void AGameSavedFromTheJournalLoadsFromTheTitleAsItWas()
	{
		QuestFlag ranOff = Resources.Load<QuestFlag>("Quests/Flags/Fuji Ran Off");
		Design knife = Resources.Load<Design>("Designs/Iron Knife");
		// The same chest approach as the loot tests, reading through the apple's two lines.
		StartTests.Press(KeyCode.RightArrow, 12);
		Player.Frames(5);
		StartTests.Press(KeyCode.UpArrow);
		LootTests.Read("It's an Apple!");
		LootTests.Read("A crisp red apple. Restores 60 health.");
		Player.Frames(2);
		GameSystem.data.money = 42;
		GameSystem.data.SetQuestFlag(ranOff, true);
		GameSystem.data.designsDocumented["Iron Knife"] = Design.Status.Known;
		StartTests.Press(KeyCode.Return);
		StartTests.Press(KeyCode.Z);
		// Return opens the journal and Z saves, which writes playerinfo.dat in the save folder.
		Assert.True(File.Exists(Application.persistentDataPath + "/playerinfo.dat"));

		Player.Reset();
		Scenes.Register();
		SceneManager.LoadScene(Scenes.Title);
		Player.Frames(2);
		// Money is 0 after the reset, so the 42 seen after loading can only come from the file.
		Assert.Equal(0, GameSystem.data.money);
		StartTests.Press(KeyCode.DownArrow);
		// Down moves to the load entry and Z confirms it.
		StartTests.Press(KeyCode.Z);
		Player.Frames(3);

		Assert.Equal(Scenes.LootLevel, SceneManager.GetActiveScene().name);
		Assert.Equal(42, GameSystem.data.money);
		Assert.Equal(1, GameSystem.data.CountItem("Apple"));
		Assert.Equal("Apple", GameSystem.data.inventory.Single().item.itemName);
		Assert.True(GameSystem.data.CheckQuestFlag(Resources.Load<QuestFlag>("QuestFlags/Loot_Chest")));
		Assert.Equal(QuestStatus.Started, GameSystem.data.questLog[Resources.Load<Quest>("Quests/Fetch Fuji")]);
		Assert.Equal(Design.Status.Known, GameSystem.data.designsDocumented["Iron Knife"]);
		// The knife's requirements, wrapped as ItemData, must match the knife's output object, so
		// its design still resolves after loading.
		Assert.Same(knife.output, GameSystem.data.GetDesignMatch(knife.requirements.Select(i => new ItemData(i)).ToList()));
		StartTests.Press(KeyCode.Return);
		// The journal memo shows the same line as when the quest first started.
		Assert.Equal("Find Rupert in the square.", GameObject.Find("Memo").GetComponent<Text>().text);
	}
}
