using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Loot in the loot level as the host builds it: the chest, the item-get sequence, and what a kill
/// leaves behind.
/// </summary>
public class LootTests
{
	public LootTests()
	{
		StartTests.Fresh();
		SceneManager.LoadScene(Scenes.LootLevel);
		// Armin moves once a quarter of a second has gone by.
		Player.Frames(20);
	}

	static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) Player.Frame();
	}

	/// <summary>Waits for the dialogue line to be typed out, then presses jump to go on.</summary>
	internal static void Read(string line)
	{
		Text text = GameObject.Find("TextArea").GetComponent<Text>();
		Until(() => text.text == line, 300);
		Assert.Equal(line, text.text);
		Player.Frames(4);
		StartTests.Press(KeyCode.Z);
	}

	[Fact]
	public void TheChestOpensOnceAndItsAppleIsShownTheFirstTimeOnly()
	{
		Chest chest = UnityEngine.Object.FindObjectOfType<Chest>();
		StartTests.Press(KeyCode.RightArrow, 12);
		Player.Frames(5);
		Assert.True(chest.transform.Find("ButtonPrompt").gameObject.activeSelf);
		Assert.Contains("Button prompt over Chest: sprite", Program.Screen());
		StartTests.Press(KeyCode.UpArrow);
		Until(() => Engine.systemSequencePlayer.isPlaying, 60);

		Assert.True(GameSystem.data.CheckQuestFlag(chest.questflag));
		Assert.Equal(1, GameSystem.data.CountItem("Apple"));
		SpriteRenderer held = Engine.armin.transform.Find("ItemSprite").GetComponent<SpriteRenderer>();
		Assert.True(held.enabled);
		Assert.Same(Engine.itemSpriteLookup["Apple"], held.sprite);
		Read("It's an Apple!");
		Read("A crisp red apple. Restores 60 health.");
		Player.Frames(2);
		Assert.False(Engine.systemSequencePlayer.isPlaying);
		Assert.False(held.enabled);

		StartTests.Press(KeyCode.UpArrow);
		Assert.False(chest.drop.activeSelf);
		StartTests.Press(KeyCode.RightArrow, 30);
		Assert.Equal(2, GameSystem.data.CountItem("Apple"));
		Assert.False(Engine.systemSequencePlayer.isPlaying);

		// Loaded again, the chest shows open; without its ButtonPrompt child, Armin walks over it all the same.
		SceneManager.LoadScene(Scenes.LootLevel);
		Player.Frame();
		chest = UnityEngine.Object.FindObjectOfType<Chest>();
		UnityEngine.Object.DestroyImmediate(chest.transform.Find("ButtonPrompt").gameObject);
		StartTests.Press(KeyCode.RightArrow, 12);
		Assert.Same(chest.s_open, chest.GetComponent<TelnorixAnimator>().mySheet);
	}

	[Fact]
	public void AHealthOrbIsShownWithItsFollowUpAndRaisesMaximumHealthOnTheNextSceneLoad()
	{
		StartTests.Press(KeyCode.LeftArrow, 30);
		Read("It's a Health Orb!");
		Read("A warm glowing orb. Raises maximum health by 30.");
		Read("My maximum health grows by 30.");
		Player.Frames(2);
		Assert.False(Engine.systemSequencePlayer.isPlaying);
		Assert.Null(GameSystem.data.newItem);
		Assert.Equal(100, Engine.player.GetComponent<Life>().maxHealth);

		SceneManager.LoadScene(Scenes.LootLevel);
		Player.Frames(3);
		Assert.Equal(130, Engine.player.GetComponent<Life>().maxHealth);
	}

	[Fact]
	public void AKillsEnergyFliesToArminAndItsCoinsRaiseTheMoneyTheDigitsShow()
	{
		// What an enemy hands the engine as it dies: its knocked-back body and its "Sprite".
		GameObject body = new GameObject("Body");
		body.transform.position = new Vector3(0.3f, -0.1f);
		body.AddComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
		GameObject sprite = new GameObject("Sprite");
		sprite.transform.SetParent(body.transform, false);
		sprite.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Enemy");
		Engine.engine.ExplodeIntoScene(body, 10);
		Engine.engine.DropCoins(body, 3);
		Player.Frames(60);
		StartTests.Press(KeyCode.RightArrow, 20);
		Until(() => GameSystem.data.totalEnergy >= 9.999f, 200);

		Assert.Equal(10, GameSystem.data.totalEnergy, 3);
		Assert.Equal(15, GameSystem.data.money);
		UIMoneyScript money = GameObject.Find("Money").GetComponent<UIMoneyScript>();
		Assert.Equal(new[] { "1", "5", "Blank", "Blank", "Blank" }, money.digitObjects.Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
	}
}
