/*
 * Loads the developer level, then checks two of its aids: the Script_Text reader, which stays
 * empty until Armin walks right into it, and the FrameCounter behaviour on the Flag's animator.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The developer aids in "10_Developer" as the host builds it.
/// </summary>
public class DevAidsTests
{
	public DevAidsTests()
	{
		StartTests.Level(Scenes.DeveloperLevel, 2);
	}

	[Fact]
	public void ScriptReaderShowsTheScriptsLinesWhenArminWalksIn()
	{
		Text scriptText = GameObject.Find("Script_Text").GetComponent<Text>();
		Assert.Equal("", scriptText.text);

		StartTests.Press(KeyCode.RightArrow, 50);

		Assert.Equal("A room the townsfolk never see.\nCubes fall, the flag counts its frames, the music keeps the beat.", scriptText.text);
	}

	[Fact]
	public void FrameCounterCountsTheFramesAndCyclesOfTheStateTheAnimatorPlays()
	{
		Animator animator = GameObject.Find("Flag").GetComponent<Animator>();
		FrameCounter counter = animator.GetBehaviours<FrameCounter>()[0];
		Player.Frames(30);
		// After 30 frames the counter is expected to report frame 30 and 3 cycles.
		Assert.Equal(30, counter.GetCurrentFrame());
		Assert.Equal(3, counter.GetCycles());

		// Playing another state must restart the count, so one frame later the frame reads 0.
		animator.PlayState(new AnimationClip(), new StateMachineBehaviour());
		Player.Frame();
		Assert.Equal(0, counter.GetCurrentFrame());
	}
}
