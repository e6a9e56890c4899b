/*
 * Fades a sprite's alpha in when Armin's position enters this object's box collider and fades it
 * back out on leaving. It detects the enter and leave edges each frame and restarts a
 * SimpleAnimation between 0 and 0.75.
 */
using UnityEngine;

public class PrologueMist : MonoBehaviour
{
    public SpriteRenderer sprite;
    BoxCollider2D myCol;

    SimpleAnimation opacity;
    bool contains;
    bool prevContains;
    float opacValue;
    // Start is called before the first frame update
    void Start()
    {
        myCol = GetComponent<BoxCollider2D>();
        opacValue = 0.75f;
        opacity = new SimpleAnimation(0, opacValue, 0.8f, SimpleAnimation.AnimationFunction.Linear, true, false, 8);
    }

    // Update is called once per frame
    void Update()
    {
        // Only a change in containment restarts the fade, so standing inside does not keep
        // retriggering it.
        bool contains = ContainsArmin();
        if (contains && !prevContains)
        {
            opacity.Animate(0, opacValue, true);
        }
        if (!contains && prevContains)
        {
            opacity.Animate(opacValue, 0, true);
        }
        opacity.Update();

        // Keeps the sprite's RGB and replaces only alpha with the animated value.
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, opacity.value);
            prevContains = contains;
    }

    public bool ContainsArmin()
    {
        return myCol.OverlapPoint(Engine.armin.transform.position);
    }
}
