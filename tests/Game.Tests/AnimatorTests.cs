using System.IO;
using System.Linq;
using Retro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// TelnorixAnimator driving Armin in the host's first level.
/// </summary>
public class AnimatorTests
{
	readonly ArminBehaviour armin;
	readonly TelnorixAnimator animator;

	public AnimatorTests()
	{
		StartTests.Fresh();
		SceneManager.LoadScene(Scenes.FirstLevel);
		// Armin takes no input in his first quarter second.
		Player.Frames(20);
		armin = Engine.armin;
		animator = armin.GetComponent<TelnorixAnimator>();
	}

	string SpriteName => animator.GetSpriteRenderer().sprite.name;

	/// <summary>
	/// Searches inactive children too, and Single fails the test unless exactly one box is named
	/// Proj_Player.
	/// </summary>
	BoxCollider2D AttackBox => armin.GetComponentsInChildren<BoxCollider2D>(true).Single(b => b.name == "Proj_Player");

	[Fact]
	public void TheComboPlaysItsFramesBoxesAndMessagesAtItsRate()
	{
		StartTests.Press(KeyCode.X);
		Assert.Same(armin.sword_combo1, animator.GetSheet());
		Assert.False(armin.canAttack);
		Assert.Equal("sword_combo1_0", SpriteName);

		// 13 frames a second: a frame every 4.6 game frames.
		Player.Frames(5);
		Assert.Equal("sword_combo1_1", SpriteName);
		Assert.False(AttackBox.enabled);

		Player.Frames(5);
		// Ten game frames at 4.6 per animation frame is about 2.2, so frame 2. Fifteen gives about
		// 3.3 and twenty about 4.3, which is what the later checks expect.
		Assert.Equal(2, animator.GetCurrentFrame());
		Assert.True(AttackBox.enabled);
		Assert.Equal(15, AttackBox.gameObject.layer);
		Assert.Equal(10, AttackBox.GetComponent<ColliderInfo>().GetProperties().Single(p => p.name == "damage").floatVal);
		Vector3 boxCentre = AttackBox.bounds.center;
		Assert.True(boxCentre.x > armin.transform.position.x + 0.05f);

		// CanAttack comes on frame 3, and the box, a CopyFrame, stays where frame 2 put it.
		Player.Frames(5);
		Assert.True(armin.canAttack);
		Assert.Equal(boxCentre, AttackBox.bounds.center);

		Player.Frames(5);
		Assert.Equal(4, animator.GetCurrentFrame());
		Assert.False(AttackBox.enabled);
	}

	[Fact]
	public void HitStopHoldsTheFrameForItsTime()
	{
		StartTests.Press(KeyCode.X);
		animator.HitStop(0.25f);
		// At about 60 game frames a second, the quarter-second stop lasts some 15 frames, so 14
		// frames are still inside it. By 20 frames it has ended, and the remaining frames, more
		// than 4.6, move the combo on to frame 1.
		Player.Frames(14);
		Assert.True(animator.IsInHitStop());
		Assert.Equal(0, animator.GetCurrentFrame());

		Player.Frames(6);
		Assert.False(animator.IsInHitStop());
		Assert.Equal(1, animator.GetCurrentFrame());
	}

	[Fact]
	public void AJumpsTransitionEndsOnItsSecondSheet()
	{
		StartTests.Press(KeyCode.Z);
		Assert.Same(armin.s_jump_t, animator.GetSheet());

		Player.Frames(12);
		Assert.Same(armin.s_jump, animator.GetSheet());
		Assert.True(animator.IsPlaying());
	}
}
