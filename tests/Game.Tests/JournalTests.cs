/*
 * Loads the first level and drives the quick menu and the journal with keys, checking labels,
 * inventory quantities, health, energy, time scale and focus. Carry appends InventoryItems
 * directly to GameSystem.data.inventory, so the order a test carries items in is the order the
 * menus show. OpenQuickMenu holds D and asserts the menu is open; tests release D to close it
 * again.
 */
using System.IO;
using Insignia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The journal and the quick menu in the host's first level, worked by the keys.
/// </summary>
public class JournalTests
{
	readonly Life life;

	public JournalTests()
	{
		StartTests.Level(Scenes.FirstLevel, 3);
		life = Engine.player.GetComponent<Life>();
	}

	static void Carry(string name, int quantity)
	{
		GameSystem.data.inventory.Add(new InventoryItem(new ItemData(GameSystem.data.allItemsByName[name]), quantity));
	}

	static string Shown()
	{
		return Engine.quickMenu.label.text;
	}

	/// <summary>Holds the rations key (the right bumper) until the quick menu has opened.</summary>
	static void OpenQuickMenu()
	{
		InputDriver.Hold(KeyCode.D);
		// D is held for 12 frames before the test expects the quick menu's components to be
		// active.
		Player.Frames(12);
		Assert.True(Engine.quickMenu.components.activeSelf);
	}

	[Fact]
	public void TheQuickMenuEatsTheConsumableChosenWithLeftFromTheFirstWrappingToTheLast()
	{
		Carry("Health Orb", 1);
		Carry("Apple", 1);
		Carry("Mushroom", 1);
		Carry("Chocolate Bar", 2);
		life.health = 40;
		life.energy = 0;

		OpenQuickMenu();
		// The Health Orb was carried first, yet the first item shown is Apple. Pressing Left from
		// Apple wraps around to the Chocolate Bar, the last item.
		Assert.Equal("Apple", Shown());
		StartTests.Press(KeyCode.LeftArrow);
		Player.Frames(20);
		Assert.Equal("Chocolate Bar", Shown());
		StartTests.Press(KeyCode.Z);
		Player.Frames(40);

		// The bar, shown last, went from 2 to 1; nothing else was eaten.
		Assert.Equal(new[] { 1, 1, 1, 1 }, GameSystem.data.inventory.ConvertAll(i => i.quantity));
		// Health goes from 40 to 50, so the bar gives 10 here, and energy is refilled to its
		// maximum.
		Assert.Equal(50, life.health);
		Assert.Equal(life.maxEnergy, life.energy);
		InputDriver.Release(KeyCode.D);
		Player.Frames(2);
		Assert.False(Engine.quickMenu.IsOpen());
	}

	[Fact]
	public void ReopenedTheQuickMenuShowsAndEatsTheFirstConsumableAndMovesOnFromIt()
	{
		Carry("Apple", 1);
		Carry("Mushroom", 1);
		Carry("Chocolate Bar", 1);
		OpenQuickMenu();
		StartTests.Press(KeyCode.RightArrow);
		Player.Frames(20);
		Assert.Equal("Mushroom", Shown());
		InputDriver.Release(KeyCode.D);
		Player.Frames(2);

		OpenQuickMenu();
		// On reopening, the menu shows the first consumable again, not the Mushroom it was left
		// on.
		Assert.Equal("Apple", Shown());
		life.health = 10;
		StartTests.Press(KeyCode.Z);
		Player.Frames(40);
		// The apple raises health from 10 to 70. Its single unit leaves the inventory, so the
		// Mushroom becomes the first entry.
		Assert.Equal(70, life.health);
		Assert.Equal(new[] { "Mushroom", "Chocolate Bar" }, GameSystem.data.inventory.ConvertAll(i => i.item.itemName));

		StartTests.Press(KeyCode.RightArrow);
		Player.Frames(20);
		Assert.Equal("Chocolate Bar", Shown());
		InputDriver.Release(KeyCode.D);
	}

	[Fact]
	public void TheMenuKeyOpensTheJournalWhoseRightBumperTurnsToTheItemsWithTheFocusedOnesDescription()
	{
		// Two of every library item are carried, plus two Items not in the library; the items page
		// is still expected to start with Apple and its count of 2.
		foreach (Item item in GameSystem.sLib.allItems)
		{
			Carry(item.itemName, 2);
		}
		foreach (string name in new[] { "Pebble", "Twig" })
		{
			Item odd = ScriptableObject.CreateInstance<Item>();
			odd.itemName = name;
			GameSystem.data.inventory.Add(new InventoryItem(new ItemData(odd), 1));
		}
		MenuController menu = GameObject.Find("Game Menu").GetComponent<MenuController>();

		StartTests.Press(KeyCode.Return);
		// While the journal is open, time is stopped and the Game Menu is the active menu; closing
		// it restores time scale 1 and player control.
		Assert.Equal(0, Time.timeScale);
		Assert.Same(menu, Engine.activeMenu);
		Assert.Equal("Save", menu.focus.name);
		StartTests.Press(KeyCode.D);
		Player.Frames(2);
		Transform page = menu.transform.Find("Pages/Items");
		Assert.True(page.gameObject.activeSelf);
		Assert.Equal("Apple", page.Find("Items 1").GetComponent<Text>().text);
		Assert.Equal("2", page.Find("Value 1").GetComponent<Text>().text);
		Assert.Equal("1 / 2", page.Find("Index").GetComponent<Text>().text);
		Assert.Equal(GameSystem.data.allItemsByName["Apple"].description, page.Find("Description").GetComponent<Text>().text);

		StartTests.Press(KeyCode.DownArrow);
		Assert.Equal("Items 2", menu.focus.name);
		Assert.Equal(GameSystem.data.allItemsByName["Mushroom"].description, page.Find("Description").GetComponent<Text>().text);
		Assert.Same(Engine.itemSpriteLookup["Mushroom"], page.Find("Item Sprite").GetComponent<SpriteRenderer>().sprite);
		// Past the quests to the abilities, filled as the page opens.
		StartTests.Press(KeyCode.D);
		StartTests.Press(KeyCode.D);
		Assert.Equal("Apple", menu.transform.Find("Pages/Abilities/Abilities 1").GetComponent<Text>().text);

		StartTests.Press(KeyCode.Return);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Engine.activeMenu);
		Assert.True(Engine.armin.playerControl);
	}

	[Fact]
	public void TheJournalOpensAgainWithTheTimeSinceTheStart()
	{
		StartTests.Press(KeyCode.Return);
		Text time = GameObject.Find("Play Time").GetComponent<Text>();
		Assert.Equal("0:00:00", time.text);
		StartTests.Press(KeyCode.Return);
		// Play time keeps counting while the journal is closed: 120 frames later it is expected to
		// read two seconds.
		Player.Frames(120);
		StartTests.Press(KeyCode.Return);
		Assert.Equal("0:00:02", time.text);
	}
}
