using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DevAidsTests
{
	public DevAidsTests()
	{
		Player.Reset();
	}

	[Fact]
	public void ScriptReaderShowsTheScriptsLinesWhenArminEnters()
	{
		Text scriptText = null;
		ScriptReader reader = null;
		BoxCollider2D armin = null;
		Player.Build(() =>
		{
			scriptText = new GameObject("Script_Text").AddComponent<Text>();
			reader = new GameObject("Script").AddComponent<ScriptReader>();
			reader.dialogue = new TextAsset("[{\"id\":1,\"name\":\"Armin\",\"mood\":\"happy\",\"line\":\"Hello.\"},"
				+ "{\"id\":2,\"name\":\"Berta\",\"mood\":\"sad\",\"line\":\"Goodbye.\"}]");
			armin = new GameObject("Armin").AddComponent<BoxCollider2D>();
		});
		Player.Frame();
		Assert.Equal("", scriptText.text);

		reader.SendMessage("OnTriggerEnter2D", armin);

		Assert.Equal("Hello.\nGoodbye.", scriptText.text);
	}

	[Fact]
	public void FrameCounterCountsTheFramesAndCyclesOfTheStateTheAnimatorPlays()
	{
		FrameCounter counter = ScriptableObject.CreateInstance<FrameCounter>();
		Animator animator = null;
		Player.Build(() => animator = new GameObject("Sprite").AddComponent<Animator>());
		animator.PlayState(new AnimationClip { length = 0.5f, frameRate = 20 }, counter);

		Player.Frames(31);
		Assert.Equal(30, counter.GetCurrentFrame());
		Assert.Equal(3, counter.GetCycles());

		animator.PlayState(new AnimationClip(), new StateMachineBehaviour());
		Player.Frame();
		Assert.Equal(0, counter.GetCurrentFrame());
	}
}
