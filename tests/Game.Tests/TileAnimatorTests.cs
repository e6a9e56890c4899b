using Tiled2Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// The Tiled map of "01_Start" as the host builds it.
/// </summary>
public class TileAnimatorTests
{
	static MeshRenderer Frame(int n) => GameObject.Find("Torch frame " + n).GetComponent<MeshRenderer>();

	[Fact]
	public void TheTorchsFramesTakeTurnsInEachLoop()
	{
		StartTests.Level(Scenes.FirstLevel, 5);
		Assert.Equal(0.5f, GameObject.Find("Foliage Mesh").GetComponent<MeshRenderer>().material.color.a);
		Assert.True(Frame(1).enabled);
		Assert.False(Frame(2).enabled);
		Player.Frames(15);
		Assert.False(Frame(1).enabled);
		Assert.True(Frame(2).enabled);
		Player.Frames(15);   // into the second loop
		Assert.True(Frame(1).enabled);
		Assert.False(Frame(2).enabled);

		// A loop that isn't positive never wraps: the frame stays hidden past its window.
		Frame(1).GetComponent<TileAnimator>().TotalAnimationTime = -1;
		Player.Frames(30);
		Assert.False(Frame(1).enabled);
	}
}
