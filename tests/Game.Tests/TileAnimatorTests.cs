using Tiled2Unity;
using UnityEngine;
using Xunit;

public class TileAnimatorTests
{
	public TileAnimatorTests()
	{
		Player.Reset();
	}

	static MeshRenderer Tile(float start, float duration, float total)
	{
		GameObject tile = new GameObject("Tile");
		MeshRenderer renderer = tile.AddComponent<MeshRenderer>();
		TileAnimator animator = tile.AddComponent<TileAnimator>();
		animator.StartTime = start;
		animator.Duration = duration;
		animator.TotalAnimationTime = total;
		return renderer;
	}

	[Fact]
	public void ATileShowsOnlyInItsWindowOfEachLoop()
	{
		MeshRenderer looped = null, once = null;
		Player.Build(() =>
		{
			looped = Tile(0.1f, 0.1f, 0.3f);
			once = Tile(0, 0.1f, -1);   // the importer's default: no loop
		});

		Player.Frames(3);   // 0.05 s
		Assert.False(looped.enabled);
		Assert.True(once.enabled);
		Player.Frames(6);   // 0.15 s
		Assert.True(looped.enabled);
		Assert.False(once.enabled);
		Player.Frames(6);   // 0.25 s
		Assert.False(looped.enabled);
		Player.Frames(12);  // 0.45 s: 0.15 s into the second loop
		Assert.True(looped.enabled);
		Assert.False(once.enabled);
	}
}
