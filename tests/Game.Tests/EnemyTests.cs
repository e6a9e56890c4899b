using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static CombatTests;

/// <summary>
/// The goat and the scarecrow with Armin on Platform ground, in a level built as the host builds
/// one. The hedgehog's turn is in CombatTests.
/// </summary>
public class EnemyTests
{
	const string Level = "Test Enemy";

	public EnemyTests()
	{
		StartTests.Fresh();
	}

	static void Load(System.Action level)
	{
		Scenes.Levels[Level] = () => {
			Scenes.Floor(-2, 8);
			level();
		};
		SceneManager.LoadScene(Level);
		Player.Frames(20);
	}

	[Fact]
	public void TheGoatSeesArminChargesIntoHimAndDiesOfHisSwordIntoParticlesAndCoins()
	{
		Load(() => Scenes.Face(Scenes.Goat(new Vector2(1.5f, 0.15f)), -1));
		GameObject goat = GameObject.Find("Goat");
		Goat script = goat.GetComponent<Goat>();
		TelnorixAnimator animator = goat.GetComponent<TelnorixAnimator>();
		Life armin = Engine.player.GetComponent<Life>();

		Until(() => armin.health < 100);
		Assert.Same(script.s_charge, animator.GetSheet());
		Assert.Equal(85, armin.health);

		// Between its skid and its next charge it stands pawing at Armin's side: he turns and swings.
		goat.GetComponent<Life>().health = 10;
		Until(() => animator.GetSheet() == script.s_paw && Engine.armin.GetComponent<TelnorixAnimator>().GetSheet() == Engine.armin.s_idle);
		StartTests.Press(KeyCode.LeftArrow);
		StartTests.Press(KeyCode.X);
		Until(() => !goat.activeSelf, 30);
		Assert.Equal(3, Active("CoinContainer"));
		Assert.True(Active("ParticleContainer") > 100);
	}

	[Fact]
	public void TheGoatOnItsLedgeJumpsDownAtArminBelowAndLands()
	{
		SceneManager.LoadScene(Scenes.EnemiesLevel);
		Player.Frames(20);
		Engine.player.transform.position = new Vector3(9.8f, 0);
		Goat goat = GameObject.Find("Goat").GetComponent<Goat>();
		TelnorixAnimator animator = goat.GetComponent<TelnorixAnimator>();

		// Down on the floor from its fall, it lands: it does not take off again.
		Until(() => animator.GetSheet() == goat.s_fall);
		Until(() => animator.GetSheet() != goat.s_fall);
		Assert.Same(goat.s_land, animator.GetSheet());
	}

	[Fact]
	public void TheScarecrowTakesArminsHitsAndAParriedArrowBreaksItForGood()
	{
		Load(() => {
			Scenes.Scarecrow(new Vector2(-0.3f, -0.02f));
			Scenes.OutsideArrow(new Vector2(-0.1f, -0.02f));
		});
		Scarecrow scarecrow = GameObject.Find("Scarecrow").GetComponent<Scarecrow>();
		TelnorixAnimator animator = scarecrow.GetComponent<TelnorixAnimator>();
		TelnorixAnimator arrow = GameObject.Find("Outside Arrow").GetComponent<TelnorixAnimator>();
		Life armin = Engine.player.GetComponent<Life>();
		QuestFlag flag = scarecrow.flag;

		// Armin turns to it and swings; the drop it breaks into flies on away from him.
		StartTests.Press(KeyCode.LeftArrow);
		StartTests.Press(KeyCode.X);
		Until(() => animator.GetSheet() == scarecrow.s_knock);

		// The arrow comes down on Armin on its frame 10 and knocks him back; five seconds on it falls
		// again: back under it, he guards just before its frame 10, and the scarecrow blows up within a
		// second.
		Until(() => armin.health < 100);
		Assert.Equal(90, armin.health);
		Player.Frames(40);
		StartTests.Press(KeyCode.RightArrow, 13);
		Until(() => arrow.GetCurrentFrame() == 9, 400);
		InputDriver.Hold(KeyCode.DownArrow);
		StartTests.Press(KeyCode.X);
		Until(() => animator.GetSheet() == scarecrow.s_explode);
		InputDriver.Release(KeyCode.DownArrow);
		Until(() => !animator.IsPlaying(), 60);
		Assert.Equal(90, armin.health);
		Assert.True(GameSystem.data.CheckQuestFlag(flag));
		Assert.True(scarecrow.drop.activeSelf);

		// Loaded again, it stays broken, and the arrow no longer falls when its time comes.
		SceneManager.LoadScene(Level);
		Until(() => Time.fixedTime > 10.5f, 400);
		Assert.Same(scarecrow.s_explode, GameObject.Find("Scarecrow").GetComponent<TelnorixAnimator>().GetSheet());
		Assert.Null(GameObject.Find("Outside Arrow").GetComponent<TelnorixAnimator>().GetSheet());
	}
}
