using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Harriette in her arena, built by the host: Armin's combos take her into her second phase, a
/// parried quill knocks her down, and his combos finish her into the demo's end; a bookcase
/// deploys and goes back as often as she asks.
/// </summary>
public class BossTests
{
	public BossTests()
	{
		StartTests.Level(Scenes.BossLevel, 3);
	}

	static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) Player.Frame();
		Assert.True(done());
	}

	[Fact]
	public void ArminsHitsTakeHarrietteIntoHerSecondPhaseHerParriedQuillDownsHerAndHerDefeatEndsTheDemo()
	{
		Harriette harriette = GameObject.Find("Harriette").GetComponent<Harriette>();
		Life life = harriette.GetComponent<Life>(), armin = Engine.player.GetComponent<Life>();
		TelnorixAnimator animator = harriette.GetComponent<TelnorixAnimator>();

		// Phase one, on the ground: she slashes Armin as he walks up to her; his combos break her.
		InputDriver.Hold(KeyCode.RightArrow);
		Until(() => harriette.transform.position.x - Engine.player.transform.position.x < 0.4f, 120);
		InputDriver.ReleaseAll();
		Until(() => armin.health < 100, 60);
		Assert.Equal(90, armin.health);
		Assert.Same(harriette.s_slash, animator.mySheet);
		Enemies2Tests.Fight(harriette.gameObject, () => life.health < 300 * 0.66f);
		Assert.Same(harriette.healthBar.fall, harriette.healthBar.books[3].mySheet);
		// Phase two: up in the air over a raised arena, the middle bookcase before her.
		Until(() => animator.mySheet == harriette.s_float, 300);
		Assert.Equal(1.75f, harriette.transform.position.y, 2);
		Assert.Equal(0.66f, GameObject.Find("Arena").transform.position.y, 2);
		Until(() => harriette.bookcases[3].myState == Bookcase.BookcaseState.Foreground, 120);
		Assert.True(harriette.dustFall.activeSelf);
		Assert.Contains("Bookcase 3 Foreground, its shelves can be climbed", Program.Screen());

		// Her summons gone while she floats, she throws her quill along the floor; Armin guards as it
		// comes.
		GameObject[] summons = { harriette.dhust, harriette.dhust2, harriette.book };
		Until(() => animator.mySheet == harriette.s_float && Array.Exists(summons, summon => summon.activeSelf), 600);
		foreach (GameObject summon in summons)
		{
			summon.SetActive(false);
		}
		BoxCollider2D quill = null;
		Until(() => (quill = harriette.quill.GetComponentInChildren<BoxCollider2D>()) != null
			&& Mathf.Abs(quill.bounds.center.x - Engine.player.transform.position.x) < 0.6f, 300);
		Assert.Contains("Harriette Quill at (", Program.Screen());
		int health = life.health, arminHealth = armin.health;
		InputDriver.Hold(KeyCode.DownArrow);
		StartTests.Press(KeyCode.X);
		InputDriver.ReleaseAll();
		Until(() => life.health < health, 20);
		Assert.Equal(health - 150, life.health);
		Assert.Equal(arminHealth, armin.health);
		Until(() => harriette.bookcases[3].myState == Bookcase.BookcaseState.Background, 120);
		Until(() => harriette.transform.position.y < 0, 120);

		Enemies2Tests.Fight(harriette.gameObject, () => SceneManager.GetActiveScene().name == "09_Demo_End");
	}

	[Fact]
	public void ABookcaseDeploysItsShelvesGoesBackOnARecallAndDeploysAgain()
	{
		Harriette harriette = GameObject.Find("Harriette").GetComponent<Harriette>();
		Bookcase bookcase = harriette.bookcases[0];
		for (int i = 0; i < 2; i++)
		{
			bookcase.Deploy();
			Until(() => bookcase.myState == Bookcase.BookcaseState.Foreground, 120);
			Assert.True(bookcase.ledges.activeSelf);
			harriette.TryRecall();
			Until(() => bookcase.myState == Bookcase.BookcaseState.Background, 120);
			Assert.False(bookcase.ledges.activeSelf);
		}
	}
}
