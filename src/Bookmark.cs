/*
 * Slides a bookmark sprite up and down and tints it to show whether its side of a dialogue is
 * closed, focused or dimmed. Open, Focus, Unfocus and Close each restart the shared
 * SimpleAnimation from the current local y toward a fixed height. Update copies the animated value
 * into the local position while the animator reports it is running. Start must run before any of
 * these calls, because it creates the animator and finds the child sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bookmark : MonoBehaviour
{
	private SimpleAnimation simpleAnimator;

	private bool animating;

	private float target;

	private SpriteRenderer sprite;

	private BookmarkState state;

	private enum BookmarkState {
		Focused, Unfocused, Closed
	}

	void Start ()
	{
		simpleAnimator = new SimpleAnimation(transform.localPosition.y, 0.1f, 0.4f,
										   SimpleAnimation.AnimationFunction.EaseOut, false, true);
		sprite = GetComponentInChildren<SpriteRenderer>();
		state = BookmarkState.Closed;
	}

	void Update ()
	{
		if (simpleAnimator.animating)
		{
			simpleAnimator.Update();
			transform.localPosition = new Vector3(transform.localPosition.x, simpleAnimator.value, transform.localPosition.z);
		}
	}

	public void Close ()
	{
		simpleAnimator.Animate(transform.localPosition.y, -0.2f);
		state = BookmarkState.Closed;
	}

	public void Open ()
	{
		simpleAnimator.Animate(transform.localPosition.y, 0.35f);
		state = BookmarkState.Focused;
	}
	public void Focus ()
	{
		simpleAnimator.Animate(transform.localPosition.y, 0.35f);
		sprite.color = new Color(1f,1f,1f,1f);
		state = BookmarkState.Focused;
	}
	public void Unfocus ()
	{
		// Only a focused bookmark dims and drops to 0.25, so unfocusing a closed bookmark leaves
		// it down at -0.2.
		if (state.Equals(BookmarkState.Focused)) {
			simpleAnimator.Animate(transform.localPosition.y, 0.25f);
			sprite.color = new Color(0.7f, 0.7f, 0.7f, 0.5f);
			state = BookmarkState.Unfocused;
		}
	}
	public void AssignCharacter (Sprite s)
	{
		sprite.sprite = s;
	}

}
