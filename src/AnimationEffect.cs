/*
 * Watches this effect's animator and, once it stops playing, returns the effect to the shared pool
 * and deactivates it.
 */
using UnityEngine;

public class AnimationEffect : MonoBehaviour
{
    private TelnorixAnimator animator;

    void Start()
    {
        animator = GetComponent<TelnorixAnimator>();
    }


    void Update()
    {
        if (!animator.IsPlaying())
        {
            AnimationEffectPool.current.Despawn(transform);
            gameObject.SetActive(false);
        }
    }
}
