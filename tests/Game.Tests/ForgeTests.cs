using System.IO;
using Insignia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The smithy as the host builds it: the forge at the work table, Berta's shop, the journal's
/// equipment page; driven by keys (Up by the table or Berta, then arrows, Z forward, C back).
/// </summary>
public class ForgeTests
{
	public ForgeTests()
	{
		StartTests.Fresh();
		SceneManager.LoadScene(Scenes.ForgeLevel);
		Player.Frames(3);
	}

	static void Get(string item)
	{
		Engine.AddItem(new ItemData(Resources.Load<Item>("Items/" + item)));
		ReadThrough();
	}

	// Presses jump through the item's lines and what follows them.
	static void ReadThrough()
	{
		for (int i = 0; i < 100 && Engine.sequenceIsPlaying; i++)
		{
			StartTests.Press(KeyCode.Z);
		}
	}

	// Walks right to x and presses Up there: the sequence there opens the menu.
	static void OpenAt(float x)
	{
		InputDriver.Hold(KeyCode.RightArrow);
		for (int i = 0; i < 300 && Engine.armin.transform.position.x < x; i++)
		{
			Player.Frame();
		}
		InputDriver.Release(KeyCode.RightArrow);
		Player.Frames(10);
		StartTests.Press(KeyCode.UpArrow, 2);
		Player.Frames(30);
	}

	static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

	static int Count(string item) => GameSystem.data.inventory.Find(i => i.item.itemName == item)?.quantity ?? 0;

	[Fact]
	public void TheSyllabusTeachesTheDesignAndTheForgeMakesIt()
	{
		Get("Smith Syllabus");
		Get("Iron Ore");
		Get("Iron Ore");
		Get("Leather Strip");
		OpenAt(2.4f);
		Assert.Equal("Iron Ore", Text("Material 0"));
		Assert.Equal("Leather Strip", Text("Material 1"));

		StartTests.Press(KeyCode.Z);
		StartTests.Press(KeyCode.DownArrow);
		StartTests.Press(KeyCode.Z);
		Assert.Equal("Iron Knife", Text("Result"));
		Assert.Equal("Forge!", Text("Call"));

		StartTests.Press(KeyCode.RightArrow);
		StartTests.Press(KeyCode.Z);
		Assert.Equal(1, Count("Iron Knife"));
		Assert.Equal(1, Count("Iron Ore"));
		Assert.Equal(0, Count("Leather Strip"));
		Assert.Equal("", Text("Result"));
		Assert.Equal("1", Text("Count 0"));
		// With the slots empty the call still takes the focus, and forging finds no design.
		StartTests.Press(KeyCode.RightArrow);
		StartTests.Press(KeyCode.Z);
		Assert.Equal(1, Count("Iron Knife"));
		Assert.Equal(1, Count("Iron Ore"));

		StartTests.Press(KeyCode.Return);
		ReadThrough();
		StartTests.Press(KeyCode.Return);
		// The right bumper turns the journal's pages up to the equipment page, the last.
		for (int i = 0; i < 9 && Text("Design 0") == null; i++)
		{
			StartTests.Press(KeyCode.D);
		}
		Assert.Equal("Iron Knife", Text("Design 0"));
		Assert.Equal("F", Text("Status 0"));
	}

	[Fact]
	public void BertaSellsWhatTheMoneyPaysFor()
	{
		Engine.AddMoney(8);
		OpenAt(0.9f);
		StartTests.Press(KeyCode.DownArrow);
		StartTests.Press(KeyCode.RightArrow);
		StartTests.Press(KeyCode.RightArrow);
		StartTests.Press(KeyCode.RightArrow);
		Assert.Equal("$9", Text("Total"));
		StartTests.Press(KeyCode.Z);
		Assert.Equal(8, GameSystem.data.money);
		Assert.Equal(0, Count("Iron Ore"));

		StartTests.Press(KeyCode.LeftArrow);
		StartTests.Press(KeyCode.Z);
		Assert.Equal(2, GameSystem.data.money);
		Assert.Equal(2, Count("Iron Ore"));
		Assert.Null(Engine.activeMenu);
	}
}
