/*
 * Fader fades a sprite by animating its alpha with a SimpleAnimation. Each Update advances the
 * animation and writes its value into the alpha. FadeIn targets 0 (clear), FadeOut targets 1
 * (opaque), and Dim targets a partial amount on a chosen sorting layer. Each call animates from
 * the current alpha, and the override flag passes through to Animate.
 */
using UnityEngine;

public class Fader : MonoBehaviour {

    public SimpleAnimation fade;
    public SpriteRenderer sprite;
    public bool unscaledTime;
    public bool fixedTime;

    public bool debug;

    private const int defaultSortingOrder = 100;

    private float duration;

	// Use this for initialization
	void Start () {

	}

    void Awake() {
        // A default 0.5 s animation from the current alpha to 0; Setup replaces it.
        fade = new SimpleAnimation(sprite.color.a, 0f, 0.5f, SimpleAnimation.AnimationFunction.Linear, fixedTime, unscaledTime, 8);
    }

	public void Setup() {
		Setup (0.4f);
	}

	public void Setup(float dur) {
		// The sprite snaps to fully opaque on the UI layer, then fades in over dur seconds (0.4 by
		// default).
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
		sprite.sortingLayerName = "UI";
		fade = new SimpleAnimation (sprite.color.a, 0f, dur, SimpleAnimation.AnimationFunction.Linear, fixedTime, unscaledTime, 8);
		FadeIn (true);
	}

	// Update is called once per frame
	void Update () {
        fade.Update();
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, fade.value);
    }

    public void FadeIn(bool overRide) {
        fade.Animate(sprite.color.a, 0f, overRide);
    }

    public void Dim(string s, int i, float amount, bool overRide) {
        sprite.sortingLayerName = s;
        sprite.sortingOrder = i;
        fade.Animate(sprite.color.a, amount, overRide);
    }

    public void Dim(bool overRide) {
        // The default dim is 75% opacity on the UI layer at sorting order -1.
        Dim("UI", -1, 0.75f, overRide);
    }

    public void FadeOut(bool overRide) {
        fade.Animate(sprite.color.a, 1f, overRide);
        sprite.sortingLayerName = "UI";
    }
}
