using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The living scene as the host builds it: the town folk and dogs, the tavern dog, the torches of
/// the hall, the jump dust, the merchant's and the forge's menus.
/// </summary>
public class NpcTests
{
	public NpcTests()
	{
		StartTests.Fresh();
	}

	static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Player.Frames(3);
	}

	static string Sheet(GameObject g)
	{
		return g.GetComponent<TelnorixAnimator>().mySheet.name;
	}

	/// <summary>
	/// Runs until the town's touring bound moves t, gone beyond one bound (x -2 or 2), to the other.
	/// </summary>
	static void AssertWraps(Transform t, int frames)
	{
		float before = t.position.x;
		for (int i = 0; i < frames && Mathf.Abs(t.position.x - before) < 3; i++)
		{
			before = t.position.x;
			Player.Frame();
		}
		Assert.Equal(-Mathf.Sign(before) * 2, t.position.x, 2);
	}

	static void Walk(KeyCode key, float untilX)
	{
		InputDriver.Hold(key);
		for (int i = 0; i < 300 && (key == KeyCode.RightArrow ? Engine.armin.transform.position.x < untilX : Engine.armin.transform.position.x > untilX); i++)
		{
			Player.Frame();
		}
		InputDriver.Release(key);
	}

	[Fact]
	public void TouringCitizenWalksPastABoundWrapsAndStandsWhileItsSequencePlays()
	{
		Load("03_Town");
		Transform tourist = GameObject.Find("Tourist").transform;
		AssertWraps(tourist, 400);

		EventSequence chat = ScriptableObject.CreateInstance<EventSequence>();
		chat.allowPlayerControl = true;
		chat.events.Add(new GameEvent { kind = GameEvent.EventKind.Popup, continueAfter = 1 });
		tourist.GetComponent<SequencePlayer>().BeginSequence(chat);
		float x = tourist.position.x;
		Player.Frames(30);
		Assert.Equal(x, tourist.position.x);
		Assert.Equal("s_idle", Sheet(tourist.gameObject));
		Player.Frames(60);
		Assert.NotEqual(x, tourist.position.x);
		Assert.Equal("s_walk", Sheet(tourist.gameObject));
	}

	[Fact]
	public void TouringDogWrapsAndFujiRunsAlongItsPatrolPoints()
	{
		Load("03_Town");
		AssertWraps(GameObject.Find("Tour Dog").transform, 300);

		// The run to the tavern, as the commotion's timeline starts it.
		Doggo fuji = GameObject.Find("Fuji").GetComponent<Doggo>();
		fuji.StartRunToTavern();
		Assert.Equal(4, fuji.transform.position.x, 2);
		Assert.Same(fuji.transform, Engine.camera.GetComponent<CameraScript>().focus);
		Player.Frames(70);
		Assert.Equal(5, fuji.transform.position.x, 1);
		for (int i = 0; i < 360 && fuji.transform.position.x < 5.95f; i++)
		{
			Player.Frame();
		}
		Assert.Equal(6, fuji.transform.position.x, 1);
		fuji.EndRunToTavern();
		Assert.Same(Engine.armin.transform, Engine.camera.GetComponent<CameraScript>().focus);
	}

	[Fact]
	public void TavernDogShowsOnlyBetweenTheCommotionAndTheReturnAndWandersWithoutPatrolPoints()
	{
		Load("03_c04_Tavern");
		Assert.Null(GameObject.Find("Fuji"));

		GameSystem.data.SetQuestFlag(Resources.Load<QuestFlag>("QuestFlags/Commotion"), true);
		Load("03_c04_Tavern");
		Transform fuji = GameObject.Find("Fuji").transform;
		Player.Frames(300);
		Assert.NotEqual(2, fuji.position.x);
		Assert.Null(GameObject.Find("Doggo Trigger 2"));

		GameSystem.data.SetQuestFlag(Resources.Load<QuestFlag>("QuestFlags/Return To Tavern"), true);
		Load("03_c04_Tavern");
		Assert.Null(GameObject.Find("Fuji"));
		Assert.NotNull(GameObject.Find("Doggo Trigger 2"));
	}

	[Fact]
	public void TorchSnuffedByAHitRelightsAndTheEvilOnePutsTheLightsOutAndSpawnsItsDhust()
	{
		Load("07_Athenaeum_Hall");
		Torch[] torches = Object.FindObjectsOfType<Torch>();
		GameObject first = GameObject.Find("Torch 1");
		Player.Frames(30);
		StartTests.Press(KeyCode.X, 2);
		Player.Frames(12);
		Assert.Equal("s_snuff", Sheet(first));
		Player.Frames(120);
		Assert.Equal("s_light", Sheet(first));

		Torch evil = torches.First(t => Sheet(t.gameObject) == "s_evil_loop");
		Walk(KeyCode.RightArrow, evil.transform.position.x);
		Player.Frames(20);
		Assert.Equal(0.85f, GameObject.Find("Lights Out").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.All(torches, t => Assert.Contains(Sheet(t.gameObject), new[] { "s_snuff", "s_evil_snuff" }));
		Assert.True(evil.dhust.gameObject.activeSelf);
		Assert.Equal("s_spawn", Sheet(evil.dhust.gameObject));
		Player.Frames(40);
		Assert.NotEqual("s_spawn", Sheet(evil.dhust.gameObject));

		// Armin slays the dhust that came up behind him: the lights come back on.
		Enemies2Tests.Fight(evil.dhust.gameObject, () => !evil.dhust.gameObject.activeSelf);
		Player.Frames(20);
		Assert.Equal(0, GameObject.Find("Lights Out").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.All(torches, t => Assert.Contains(Sheet(t.gameObject), new[] { "s_light", "s_loop" }));
	}

	[Fact]
	public void EachJumpRaisesDustFromTheEffectPool()
	{
		Load("03_Town");
		Player.Frames(30);
		Transform pool = GameObject.Find("Animation Effects").transform;
		for (int jump = 0; jump < 2; jump++)
		{
			StartTests.Press(KeyCode.Z, 2);
			GameObject dust = pool.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject;
			Assert.Equal("s_jump_dust", Sheet(dust));
			Assert.Equal(new Vector3(0, -0.15f), dust.transform.position);
			Player.Frames(60);
			Assert.False(dust.activeSelf);
		}
		Assert.Equal(1, pool.childCount);
	}

	[Fact]
	public void BertaAndTheWorkTableOpenTheirMenus()
	{
		foreach ((float x, string menu) in new[] { (-1.2f, "Merchant Menu"), (-2.5f, "Forge Menu") })
		{
			Load("03_Town");
			Player.Frames(30);
			Walk(KeyCode.LeftArrow, x);
			StartTests.Press(KeyCode.UpArrow, 2);
			Player.Frames(30);
			Assert.Equal(menu, Engine.activeMenu.name);
			Assert.Equal(0, Time.timeScale);
		}
	}
}
