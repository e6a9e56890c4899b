/*
 * Slides the dialogue page in local y between a hidden height of -2 and an open height of -0.71.
 * Open and Close restart the animator from the current y, and Update copies its value while it
 * runs.
 */
using UnityEngine;

public class Page : MonoBehaviour
{
    private SimpleAnimation simpleAnimator;

    void Start ()
    {
        simpleAnimator = new SimpleAnimation(transform.localPosition.y, -2f, 0.6f, SimpleAnimation.AnimationFunction.EaseOut, false, true);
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
        simpleAnimator.Animate(transform.localPosition.y, -2f);
    }

    public void Open ()
    {
        simpleAnimator.Animate(transform.localPosition.y, -0.71f);
    }
}
