using System;
using System.IO;
using System.Linq;
using Insignia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Combat between Armin and a hedgehog on Platform ground, in a level built as the host builds one.
/// </summary>
public class CombatTests
{
	const string Level = "Test Combat";

	public CombatTests()
	{
		StartTests.Fresh();
	}

	/// <summary>
	/// Loads the level with a hedgehog at x facing that way, and waits out Armin's first quarter
	/// second, when he takes no input.
	/// </summary>
	static GameObject Load(float x, float facing)
	{
		Scenes.Levels[Level] = () => {
			Scenes.Floor(-2, 8);
			Scenes.Face(Scenes.Hedgehog(new Vector2(x, -0.12f)), facing);
		};
		SceneManager.LoadScene(Level);
		Player.Frames(20);
		return GameObject.Find("Hedgehog");
	}

	internal static void Until(Func<bool> done, int most = 300)
	{
		for (int i = 0; i < most && !done(); i++) Player.Frame();
		Assert.True(done());
	}

	internal static int Active(string container) => GameObject.Find(container).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

	[Fact]
	public void ArminsComboTakesItsBoxesDamageOnceASwingAndAtZeroTheHedgehogDiesIntoParticlesAndCoins()
	{
		// Facing away, it doesn't see Armin.
		GameObject hedgehog = Load(0.2f, 1);
		Life life = hedgehog.GetComponent<Life>();
		TelnorixAnimator animator = hedgehog.GetComponent<TelnorixAnimator>();
		TelnorixAnimator swing = Engine.armin.GetComponent<TelnorixAnimator>();

		StartTests.Press(KeyCode.X);
		Until(() => life.health < 20);
		Assert.Equal(10, life.health);
		Assert.Same(hedgehog.GetComponent<Hedgehog>().s_hurt, animator.GetSheet());

		// Out of the box and back in while the swing holds it out, it is not hit again: the box
		// stays banned.
		Vector3 at = hedgehog.transform.position;
		hedgehog.transform.position = at + Vector3.right;
		Player.Frames(2);
		hedgehog.transform.position = at;
		Player.Frames(2);
		Assert.True(swing.GetComponentsInChildren<BoxCollider2D>().Single(b => b.name == "Proj_Player").enabled);
		Assert.Equal(10, life.health);
		Player.Frames(10);
		Assert.True(hedgehog.GetComponentInChildren<EnemyHealthBar>().transform.localScale.x < 1);

		// The next swing is a new sheet, which frees its box to hit again.
		StartTests.Press(KeyCode.X);
		Until(() => swing.GetSheet() == Engine.armin.sword_combo2, 2);
		Until(() => !hedgehog.activeSelf);
		Assert.Equal(0, life.health);
		Assert.Equal(3, Active("CoinContainer"));
		Assert.True(Active("ParticleContainer") > 100);
	}

	[Fact]
	public void AHedgehogsDashTakesArminToZeroTheBarFollowsAndRetryRestoresTheLevel()
	{
		// Two apples carried into the level, one eaten there.
		Load(1.5f, -1);
		ItemData apple = new ItemData(GameSystem.data.allItemsByName["Apple"]);
		GameSystem.data.inventory.Add(new InventoryItem(apple, 2));
		GameObject hedgehog = Load(1.5f, -1);
		GameSystem.data.ConsumeItem(apple);
		Life life = Engine.player.GetComponent<Life>();
		HUD hud = GameObject.Find("HUD").GetComponent<HUD>();
		life.health = 10;

		Until(() => life.health < 10);
		Assert.Equal(0, life.health);
		Assert.Same(Engine.armin.s_death, Engine.armin.GetComponent<TelnorixAnimator>().GetSheet());
		Player.Frames(30);
		Assert.Equal(0, hud.health_value_object.transform.localScale.x, 1);

		Until(() => Engine.activeMenu != null);
		Assert.Equal("Game Over Menu", Engine.activeMenu.name);
		Assert.Equal("Retry", Engine.activeMenu.focus.name);
		Assert.Equal(1, GameSystem.data.deaths);

		StartTests.Press(KeyCode.Z);
		Player.Frames(2);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(100, Engine.player.GetComponent<Life>().health);
		Assert.False(hedgehog);
		Assert.Equal(1.5f, GameObject.Find("Hedgehog").transform.position.x, 3);
		Assert.Equal(2, GameSystem.data.inventory.Single().quantity);
	}

	[Fact]
	public void AHitMeetingItsDashKnocksTheHedgehogBackAndAHitFromBehindAfterItsDazeHurtsItInFull()
	{
		GameObject hedgehog = Load(1.5f, -1);
		Hedgehog script = hedgehog.GetComponent<Hedgehog>();
		TelnorixAnimator animator = hedgehog.GetComponent<TelnorixAnimator>();
		Until(() => hedgehog.transform.position.x < 0.9f);
		StartTests.Press(KeyCode.X);
		Until(() => animator.GetSheet() == script.s_knockback);

		// Armin walks on past it while it flies, lands and lies dazed, facing where he was; up, it
		// patrols and doesn't see him. He turns, steps up and swings: it takes the whole hurt.
		while (Engine.player.transform.position.x < hedgehog.transform.position.x + 0.3f) StartTests.Press(KeyCode.RightArrow, 2);
		Until(() => animator.GetSheet() == script.s_idle);
		hedgehog.GetComponent<Life>().health = 20;
		while (Engine.player.transform.position.x > hedgehog.transform.position.x + 0.25f) StartTests.Press(KeyCode.LeftArrow);
		StartTests.Press(KeyCode.X);
		Until(() => animator.GetSheet() == script.s_hurt && !animator.paused);
		Player.Frames(5);
		Assert.Same(script.s_hurt, animator.GetSheet());
	}

	[Fact]
	public void OnTheLedgeOfTheEnemiesLevelArminTakesTheHedgehogsSpinesAndItTakesNone()
	{
		SceneManager.LoadScene(Scenes.EnemiesLevel);
		Player.Frames(20);
		Engine.player.transform.position = new Vector3(3.3f, 0.4f);
		Life life = Engine.player.GetComponent<Life>();

		Until(() => life.health < 100);
		Assert.Equal(95, life.health);
		Player.Frames(120);
		Assert.Equal(20, GameObject.Find("Hedgehog").GetComponent<Life>().health);
	}

	[Fact]
	public void AParryInTheGuardsFirstFramesCostsTenEnergyAndNoHealth()
	{
		GameObject hedgehog = Load(1.5f, -1);
		Life life = Engine.player.GetComponent<Life>();
		TelnorixAnimator animator = Engine.armin.GetComponent<TelnorixAnimator>();

		// Guard as the dash comes within reach.
		Until(() => hedgehog.transform.position.x < 0.45f);
		InputDriver.Hold(KeyCode.DownArrow);
		StartTests.Press(KeyCode.X);
		Assert.Same(Engine.armin.s_guard, animator.GetSheet());
		Until(() => animator.GetSheet() != Engine.armin.s_guard);
		InputDriver.Release(KeyCode.DownArrow);

		Assert.Same(Engine.armin.s_parry, animator.GetSheet());
		Assert.Equal(20, life.energy, 0);
		Player.Frames(20);
		Assert.Equal(100, life.health);
	}
}
