/*
 * Runs a crow's idle behaviour as a random state machine over animation sheets. Each Update checks
 * which looping sheet is playing. After a minimum frame count it rolls dice to start a transition
 * clip that ends in another looping sheet: away leads to perch, centre and left turn into each
 * other, and both can fly away.
 */
using UnityEngine;

public class PerchCrow : MonoBehaviour
{
    public TelnorixAnimator animator;
    public Retro.Sheet s_away;
    public Retro.Sheet s_flyAway;
    public Retro.Sheet s_perch;

    public Retro.Sheet s_centre;
    public Retro.Sheet s_left;
    public Retro.Sheet s_turn_left;
    public Retro.Sheet s_turn_centre;
    float animationStartTime;

    // Start is called before the first frame update
    void Start()
    {
        animationStartTime = Time.time;
        // The integer overload of Random.Range excludes its max, so this is a 0-or-1 coin flip
        // between away and centre.
        if (Random.Range(0, 2) >= 1)
        {
            animator.Play(s_away, true);
        } else {
            animator.Play(s_centre, true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animator.IsPlayingSheet(s_away))
        {
            // Past 60 played frames, there is roughly a 1% chance each frame to land.
            if (animator.GetPlayedFrames() > 60 && Random.Range(0f, 1f) > 0.99f)
            {
                Perch();
            } 
        } else if (animator.IsPlayingSheet(s_centre))
        {
            if (animator.GetPlayedFrames() > 30 )
            {
                // Turning is rolled first at about 5%. Only if that roll fails is a separate 1%
                // fly-away roll made, so fly-away is about 0.95%.
                if (Random.Range(0f, 1f) > 0.95f)
                {
                    Turn(true);
                } else if (Random.Range(0f, 1f) > 0.99f)
                {
                    FlyAway();
                }
            }
        } else if (animator.IsPlayingSheet(s_left))
        {
            if (animator.GetPlayedFrames() > 30)
            {
                if (Random.Range(0f, 1f) > 0.95f)
                {
                    Turn(false);
                } else if (Random.Range(0f, 1f) > 0.99f)
                {
                    FlyAway();
                }
            }
        }
    }

    void FlyAway()
    {
        animationStartTime = Time.time;
        animator.PlayTransition(s_flyAway, 10, s_away, 10, true);
    }

    /// <summary>
    /// True plays the turn clip into s_left and false plays the other into s_centre. The frame
    /// values are passed unchanged to PlayTransition.
    /// </summary>
    void Turn(bool left)
    {

        animationStartTime = Time.time;
        if (left)
        {
            animator.PlayTransition(s_turn_left, 10, s_left, 10, true);
        } else {
            animator.PlayTransition(s_turn_centre, 10, s_centre, 10, true);
        }
    }

    void Perch()
    {
        animationStartTime = Time.time;
        // Lands facing centre or left with even odds.
        animator.PlayTransition(s_perch, 10, Random.Range(0f, 1f) > 0.5f ? s_centre : s_left, 10, true);
    }
}
