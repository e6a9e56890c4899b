/*
 * A single speech box whose y position and opacity are each driven by a SimpleAnimation and
 * applied every frame. Spawn jumps the box to a position and fades it in, MoveUp animates it
 * upward, and Despawn fades it out. When distance fading is on, Update also lowers the opacity
 * once Engine.armin is more than 0.72 from the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupTextBox : MonoBehaviour
{
	public Text text;
	public SpriteRenderer sprite;
	private Vector3 startPos;

	private SimpleAnimation posAnimation;
	private SimpleAnimation opacAnimation;

	private bool fadeWithDistance = true;

	void Start ()
	{
		posAnimation = new SimpleAnimation(transform.position.y, transform.position.y, 1f, SimpleAnimation.AnimationFunction.EaseInOut);
		opacAnimation = new SimpleAnimation(0f,1f,1.2f, SimpleAnimation.AnimationFunction.EaseInOut);
		// The box starts fully transparent until Spawn fades it in.
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f);
	}


	void Update ()
	{
		float diff = 0;
		if (fadeWithDistance && Vector2.Distance(Engine.armin.transform.position, transform.parent.position) > 0.72f) {
			// A distance of 1.08 subtracts (1.08 - 0.72) / 0.72 = 0.5 from the opacity, and at
			// 1.44 the box is fully faded.
			diff = (Vector2.Distance(Engine.armin.transform.position, transform.parent.position) - 0.72f)/0.72f;
		}
		posAnimation.Update();
		transform.position = new Vector3(transform.position.x, posAnimation.value);
		opacAnimation.Update();
		text.color = new Color(text.color.r, text.color.g, text.color.b, opacAnimation.value - diff);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, opacAnimation.value - diff);
	}

	public void Spawn (Vector3 pos, string eventText)
	{
		opacAnimation.Animate(0f,1f, false);
		startPos = pos;
		transform.position = startPos;
		text.text = eventText;
	}

	public void MoveUp (float distance)
	{
		// Each move starts from the current y, so any unfinished part of an earlier move is
		// dropped rather than added.
		posAnimation.Animate(transform.position.y, transform.position.y+distance, false);
	}

	public void Despawn ()
	{
		opacAnimation.Animate(1f,0f,false);
	}

	public int GetLineCount ()
	{
		return text.cachedTextGenerator.lineCount;
	}

	public void FadeWithDistance (bool val)
	{
		fadeWithDistance = val;
	}
}
