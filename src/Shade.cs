/*
 * Fades its sprite's alpha between its starting value and 0 over duration seconds with a
 * SimpleAnimation. It fades out when Armin's position enters the box collider and fades back in
 * when he leaves. prevContains keeps last frame's result, so Animate starts only when the result
 * changes.
 */
using UnityEngine;

//paint a certain area with a deep dark black.
//if sprite includes armin, sprite fades.
public class Shade : MonoBehaviour
{
	//====================================================================
	//DIRTY
	private SpriteRenderer sprite;
	private BoxCollider2D myCol;

	private SimpleAnimation opacity;
	public float opacValue;

	private bool prevContains;

	public float duration = 0.25f;

	//====================================================================
	private void Start()
	{
		sprite = GetComponent<SpriteRenderer>();
		myCol = GetComponent<BoxCollider2D>();

		// Alpha read at Start becomes the level that the fade-in returns to.
		opacValue = sprite.color.a;

		opacity = new SimpleAnimation(opacValue, 0, duration, SimpleAnimation.AnimationFunction.Linear, true, false);

	}

	private void Update()
	{
		//====================================================================
		bool contains = ContainsArmin();
		opacity.Update();

		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, opacity.value);

		if (contains && !prevContains)
		{
			opacity.Animate(opacValue, 0f, true);
		}
		if (!contains && prevContains)
		{
			opacity.Animate(0, opacValue, true);
		}


		prevContains = contains;

	}

	public bool ContainsArmin()
	{
		// Only Armin's transform position is tested, not his collider, so the fade starts when his
		// pivot crosses the box edge.
		return myCol.OverlapPoint(Engine.armin.transform.position);
	}
}
