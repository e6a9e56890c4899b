/*
 * Counts animator updates spent in a state and derives from that count how many times the clip
 * seen on entering the state has looped.
 */
using UnityEngine;

public class FrameCounter : StateMachineBehaviour
{
    private int frame;
    private AnimationClip animClip;

    /// <summary>
    /// Start is not a StateMachineBehaviour message, so frame starts at its default of 0.
    /// </summary>
    void Start()
    {
        frame = 0;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // One count per OnStateUpdate call, not per clip frame; OnStateExit resets it to 0.
        frame++;
    }


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {       
        animClip = animator.GetCurrentAnimatorClipInfo(0)[0].clip;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        frame = 0;
    }

    public int GetTotalFrames()
    {
        return frame;
    }

    public int GetCurrentFrame()
    {
        return frame;
    }

    public int GetCycles()
    {
        // Example: a 0.5 second clip at 12 fps has 6 frames per cycle, so a count of 13 gives 2.
        return (int)(frame / (animClip.length * animClip.frameRate));
    }
}
