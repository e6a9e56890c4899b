/*
 * Edge-triggered fade of this object's own sprite while Armin's position is inside its box
 * collider. Peak opacity and duration come from the inspector.
 */
using UnityEngine;

public class PrologueSlide : MonoBehaviour
{
    SpriteRenderer sprite;
    BoxCollider2D myCol;

    SimpleAnimation opacity;
    bool prevContains;
    public float opacValue = 0.75f;
    public float duration = 0.5f;



    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        myCol = GetComponent<BoxCollider2D>();
        // opacValue and duration are read once here, so changing them after Start does not change
        // the fade length.
        opacity = new SimpleAnimation(0, opacValue, duration, SimpleAnimation.AnimationFunction.Linear, true, false, 8);
    }

    // Update is called once per frame
    void Update()
    {

        bool contains = ContainsArmin();
        // Alpha is applied before the edge test, so a fade started this frame first shows on the
        // next Update.
        opacity.Update();
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, opacity.value);

        if (contains && !prevContains)
        {
            opacity.Animate(0, opacValue, true);
        }
        if (!contains && prevContains)
        {
            opacity.Animate(opacValue, 0, true);
        }
        prevContains = contains;
    }

    public bool ContainsArmin()
    {
        return myCol.OverlapPoint(Engine.armin.transform.position);
    }
}
