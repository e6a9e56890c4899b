/*
 * Fades this sprite's alpha for a lights-out overlay, and the alpha starts at 0. On and Off start
 * a fade toward or away from 0.85, and Update applies the animated value while keeping the
 * colour's RGB.
 */
using UnityEngine;

public class AthenaeumLightsOut : MonoBehaviour
{
	private void Start()
	{
		this.renderer = base.GetComponent<SpriteRenderer>();
		this.opacity = new SimpleAnimation(0f, 0f, 0.3f, SimpleAnimation.AnimationFunction.Linear, false, false, 6);
	}

	private void Update()
	{
		if (this.opacity.animating)
		{
			this.opacity.Update();
		}
		this.renderer.color = new Color(this.renderer.color.r, this.renderer.color.g, this.renderer.color.b, this.opacity.value);
	}

	public void On()
	{
		this.opacity.Animate(0.85f, 0f, true);
	}

	public void Off()
	{
		this.opacity.Animate(0f, 0.85f, true);
	}

	private SimpleAnimation opacity;

	private SpriteRenderer renderer;
}
