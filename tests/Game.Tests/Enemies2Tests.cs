using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The Wolverine, the Bookmoth, the Dhust and a spider of a nest, each built by the host's builder
/// on a floor with Armin: it finds him, hits him with its own attack box, takes his sword and dies
/// into energy (and coins, where it drops them).
/// </summary>
public class Enemies2Tests
{
	public Enemies2Tests()
	{
		StartTests.Fresh();
	}

	/// <summary>Loads a level of a walled floor and what build makes, turned to face left; Armin at 0 can
	/// move 20 frames on.</summary>
	static GameObject Load(Func<GameObject> build)
	{
		GameObject enemy = null;
		Scenes.Levels["Enemy"] = () =>
		{
			Scenes.Floor(-5, 5);
			enemy = build();
			enemy.transform.localScale = new Vector3(-1, 1);
		};
		SceneManager.LoadScene("Enemy");
		Player.Frames(20);
		return enemy;
	}

	static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) Player.Frame();
	}

	static Life Armin => Engine.player.GetComponent<Life>();

	static void WalkLeftTo(float x)
	{
		while (Engine.player.transform.position.x > x) StartTests.Press(KeyCode.LeftArrow, 2);
	}

	/// <summary>Armin turns to the enemy and closes in; within reach he swings a chain of three;
	/// until done.</summary>
	internal static void Fight(GameObject enemy, Func<bool> done)
	{
		for (int i = 0; i < 200 && !done(); i++)
		{
			float dx = enemy.transform.position.x - Engine.player.transform.position.x;
			if (Mathf.Abs(dx) > 0.2f || Mathf.Sign(dx) != Engine.player.transform.localScale.x)
			{
				StartTests.Press(dx > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow, Mathf.Abs(dx) > 0.3f ? 4 : 1);
			}
			for (int swing = 0; swing < 3 && Mathf.Abs(dx) <= 0.3f && !done(); swing++)
			{
				StartTests.Press(KeyCode.X);
				Player.Frames(12);
			}
		}
		Assert.True(done());
	}

	static void AssertDiedIntoEnergy(GameObject enemy, int coins)
	{
		Assert.False(enemy.activeSelf);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<EnergyParticle>());
		Assert.Equal(coins, UnityEngine.Object.FindObjectsOfType<Coin>().Length);
	}

	[Fact]
	public void TheWolverineHowlsAtArminSlashesHimAndDiesIntoEnergyAndCoins()
	{
		GameObject wolverine = Load(() => Scenes.Wolverine(new Vector2(1.2f, 0.14f)));
		TelnorixAnimator animator = wolverine.GetComponent<TelnorixAnimator>();
		Assert.Same(wolverine.GetComponent<Wolverine>().s_howl, animator.mySheet);

		Until(() => Armin.health < 100, 600);
		Assert.Equal(90, Armin.health);
		Assert.Same(wolverine.GetComponent<Wolverine>().s_slash, animator.mySheet);

		Life life = wolverine.GetComponent<Life>();
		Fight(wolverine, () => life.health < life.maxHealth);
		Assert.True(wolverine.GetComponentInChildren<EnemyHealthBar>().GetComponent<SpriteRenderer>().enabled);
		Fight(wolverine, () => !wolverine.activeSelf);
		AssertDiedIntoEnergy(wolverine, 5);
	}

	[Fact]
	public void AWolverineThatMeetsACrateOnItsWayLiftsItAndThrowsItAtArmin()
	{
		GameObject crate = null;
		GameObject wolverine = Load(() =>
		{
			crate = Scenes.Crate(new Vector2(0.9f, -0.22f));
			return Scenes.Wolverine(new Vector2(1.4f, 0.14f));
		});
		Until(() => Armin.health < 100, 300);
		Assert.Equal(90, Armin.health);
		Assert.Same(wolverine.GetComponent<Wolverine>().s_throw, wolverine.GetComponent<TelnorixAnimator>().mySheet);
		Assert.Equal(Liftable.LiftState.Airborne, crate.GetComponent<Liftable>().state);
	}

	[Fact]
	public void TheBookmothHidesTillItSeesArminThenFliesAtHimAndDiesIntoEnergyAndCoins()
	{
		GameObject moth = Load(() => Scenes.Bookmoth(new Vector2(2.4f, 0.2f)));
		Bookmoth script = moth.GetComponent<Bookmoth>();
		TelnorixAnimator animator = moth.GetComponent<TelnorixAnimator>();
		Assert.Same(script.s_hide, animator.mySheet);

		StartTests.Press(KeyCode.RightArrow, 30);
		Until(() => animator.mySheet == script.s_fly, 60);
		Assert.Same(script.s_fly, animator.mySheet);
		Until(() => Armin.health < 100, 300);
		Assert.Equal(90, Armin.health);

		// Hurt, it flies on once its hurt has played.
		Fight(moth, () => moth.GetComponent<Life>().health < 30);
		Until(() => animator.mySheet == script.s_fly, 60);
		Assert.Same(script.s_fly, animator.mySheet);
		Fight(moth, () => !moth.activeSelf);
		AssertDiedIntoEnergy(moth, 3);
	}

	/// <summary>Each enemy that Respawn brings back after its death comes back whole, dies again
	/// and, brought back again, goes for Armin.</summary>
	[Fact]
	public void AnEnemyRespawnedAfterItDiedGoesForArminAgainAndDiesAgain()
	{
		var enemies = new (Func<GameObject> build, Action<GameObject> respawn)[] {
			(() => Scenes.Hedgehog(new Vector2(1.2f, -0.12f)), g => g.GetComponent<Hedgehog>().Respawn()),
			(() => Scenes.Goat(new Vector2(1.5f, 0.15f)), g => g.GetComponent<Goat>().Respawn()),
			(() => Scenes.Wolverine(new Vector2(1.2f, 0.14f)), g => g.GetComponent<Wolverine>().Respawn()),
			(() => Scenes.Bookmoth(new Vector2(1.4f, 0.2f)), g => g.GetComponent<Bookmoth>().Respawn()),
		};
		foreach (var (build, respawn) in enemies)
		{
			GameObject enemy = Load(build);
			Life life = enemy.GetComponent<Life>();
			for (int death = 0; death < 2; death++)
			{
				life.health = 1;
				Fight(enemy, () => !enemy.activeSelf);
				respawn(enemy);
				Assert.Equal(life.maxHealth, life.health);
			}
			int health = Armin.health;
			Until(() => Armin.health < health, 300);
			Assert.True(Armin.health < health, enemy.name);
		}
	}

	[Fact]
	public void TheDhustSpawnsComesToArminSlashesHimAndFallsAtTheThirdHitInARow()
	{
		GameObject dhust = Load(() => Scenes.Dhust(new Vector2(1.2f, -0.14f)));
		Dhust script = dhust.GetComponent<Dhust>();
		Assert.Same(script.s_spawn, dhust.GetComponent<TelnorixAnimator>().mySheet);

		Until(() => Armin.health < 100, 300);
		Assert.Equal(90, Armin.health);
		Assert.Same(script.s_slash, dhust.GetComponent<TelnorixAnimator>().mySheet);
		Assert.InRange(dhust.transform.position.x, 0, 0.32f);

		Fight(dhust, () => !dhust.activeSelf);
		Assert.Equal(0, dhust.GetComponent<Life>().health);
		AssertDiedIntoEnergy(dhust, 0);
	}

	[Fact]
	public void ASpiderBitesArminDiesIntoEnergyAndItsNestBringsItBackOnceHeIsFarOff()
	{
		GameObject spider = Load(() =>
		{
			GameObject s = Scenes.Spider(new Vector2(0.6f, 0));
			Scenes.SpiderNest(new Vector2(0.6f, 0), s);
			return s;
		});
		Fight(spider, () => Armin.health < 100);
		Assert.Equal(90, Armin.health);
		Fight(spider, () => !spider.activeSelf);
		AssertDiedIntoEnergy(spider, 0);

		// Back to the nest's side, then off to the left: the nest waits until he is 4 away.
		WalkLeftTo(0.6f - 3.8f);
		Assert.False(spider.activeSelf);
		WalkLeftTo(0.6f - 4.2f);
		Assert.True(spider.activeSelf);
		Assert.Equal(10, spider.GetComponent<Life>().health);
	}
}
