using System.IO;
using Insignia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Life as the game's own code uses it, in the host's first level.
/// </summary>
public class LifeTests
{
	public LifeTests()
	{
		StartTests.Level(Scenes.FirstLevel, 3);
	}

	[Fact]
	public void EatingAnAppleGivesSixtyHealthUpToTheMaximum()
	{
		Life life = Engine.player.GetComponent<Life>();
		ItemData apple = new ItemData(GameSystem.data.allItemsByName["Apple"]);
		GameSystem.data.inventory.Add(new InventoryItem(apple, 2));
		life.health = 30;

		GameSystem.data.ConsumeItem(apple);
		Assert.Equal(90, life.health);

		GameSystem.data.ConsumeItem(apple);
		Assert.Equal(100, life.health);
		Assert.Empty(GameSystem.data.inventory);
	}
}
