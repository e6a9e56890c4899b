/*
 * Drives Armin through the first level with tapped and held keys, then checks his position,
 * velocity, grounded state, animation sheet and the camera. Each test starts from the
 * constructor's fresh run with the first level loaded and 18 frames played, so his input is
 * already taken when the test begins.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Armin's moves in the first level as the host builds it, driven by keys through UserControl.
/// </summary>
public class MovesTests
{
	public MovesTests()
	{
		StartTests.Fresh();
		SceneManager.LoadScene(Scenes.FirstLevel);
		// Armin takes no control in the first 0.25 s of play: his damage time starts at 0.
		Player.Frames(18);
	}

	[Fact]
	public void ArminRunsStopsAndJumpsOntoTheCrateWithTheCameraFollowing()
	{
		Transform armin = Engine.armin.transform;
		// Running right for 25 frames and then idling for 20 lets him come to rest, so his
		// horizontal velocity must be exactly zero.
		StartTests.Press(KeyCode.RightArrow, 25);
		Player.Frames(20);
		Assert.InRange(armin.position.x, 0.6f, 0.7f);
		Assert.Equal(0, armin.GetComponent<Rigidbody2D>().velocity.x);

		// Right stays held through the 20-frame jump so the jump carries him forward onto the
		// crate; he is released afterwards so he can settle.
		InputDriver.Hold(KeyCode.RightArrow);
		StartTests.Press(KeyCode.Z, 20);
		InputDriver.Release(KeyCode.RightArrow);
		Player.Frames(20);

		Assert.InRange(armin.position.x, 1.0f, 1.6f);
		// The height he stands at once he has landed on the crate, checked to two decimals.
		Assert.Equal(0.28f, armin.position.y, 2);
		Assert.True(Engine.armin.grounded);
		// The camera has moved right from its start but has not passed Armin.
		Assert.InRange(Camera.main.transform.position.x, 0.3f, armin.position.x);
	}

	[Fact]
	public void OnTheCliffTopArminStandsStillAndJumps()
	{
		// Placed straight on the cliff top, he must not drift sideways over 30 frames.
		Engine.armin.transform.position = new Vector3(3.7f, 1.1f);
		Player.Frames(30);
		Assert.Equal(3.7f, Engine.armin.transform.position.x, 2);
		StartTests.Press(KeyCode.Z);
		Player.Frames(10);
		Assert.True(Engine.armin.transform.position.y > 1.3f);
	}

	[Fact]
	public void StairsPassedWithoutTakingThemGiveNoFootholdAfterwards()
	{
		Engine.armin.transform.position = new Vector3(4.1f, 1.1f);
		StartTests.Press(KeyCode.RightArrow, 60);
		StartTests.Press(KeyCode.LeftArrow, 30);
		// Starts below any reachable height, so the first sampled y replaces it.
		float top = -1;
		for (int jump = 0; jump < 3; jump++) {
			StartTests.Press(KeyCode.Z);
			for (int i = 0; i < 20; i++) {
				Player.Frame();
				top = Mathf.Max(top, Engine.armin.transform.position.y);
			}
		}
		// Across three jumps after running past the stairs and back, his peak height stays low, so
		// the stairs never lifted him.
		Assert.InRange(top, 0.3f, 0.45f);
	}

	[Fact]
	public void ADoubleTapStillHeldDashesUntilReleased()
	{
		// The short first tap plus Press's release frame, followed by a new hold, is the double
		// tap.
		StartTests.Press(KeyCode.RightArrow, 3);
		InputDriver.Hold(KeyCode.RightArrow);
		Player.Frames(12);
		TelnorixAnimator animator = Engine.armin.GetComponent<TelnorixAnimator>();
		Assert.Same(Engine.armin.s_dash, animator.GetSheet());
		Assert.Equal(2.25f, Engine.armin.GetComponent<Rigidbody2D>().velocity.x, 2);

		InputDriver.Release(KeyCode.RightArrow);
		Player.Frames(5);
		// Five frames after release the dash is over.
		Assert.False(Engine.armin.acting);
	}
}
