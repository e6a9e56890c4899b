/*
 * Pools animation-effect instances and spawns them from keyframed effect boxes on an animator's
 * sheet. ApplyEffects scans the animator's current frame for tagged boxes, converts each box
 * centre from sprite pixels to a world offset, and passes the tag to FindEffect. FindEffect picks
 * a dust sheet and calls SpawnEffect, which takes a queued instance or instantiates the prefab,
 * then parents, places and plays it. Each AnimationEffect later returns itself through Despawn,
 * and the static current field is how spawners and despawners reach the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationEffectPool : MonoBehaviour 
{
    public Transform animationEffectPrefab;
    /// <summary>
    /// Set by the first pool to run Awake; a later pool leaves it unchanged.
    /// </summary>
    public static AnimationEffectPool current = null;

    private Queue<Transform> freeEffectsQueue;
    private int maxQueueSize;
    private int effectsInUse = 0;

    //sheets for handling popular onscreen effects
    public Retro.Sheet s_step_dust;
    public Retro.Sheet s_skid_dust;
    public Retro.Sheet s_jump_dust;


	void Awake () 
    {
		if (current == null)
        {
            current = this;
            freeEffectsQueue = new Queue<Transform>();
        }
	}


    public void ApplyEffects(TelnorixAnimator anim)
    {
        foreach (Retro.Group group in anim.GetSheet().groups)
        {
            // Only groups whose box type is "Effect" are read, and a layer spawns only on a frame
            // whose hitbox is marked Keyframe.
            if(group.myBoxType.Equals("Effect"))
            {
                foreach(Retro.Layer layer in group.layers)
                {
                    if(layer.hitboxes[anim.GetCurrentFrame()].type == Retro.Hitbox.FrameType.Keyframe)
                    {
                        foreach(Retro.BoxProperty prop in layer.hitboxes[anim.GetCurrentFrame()].properties)
                        {
                            if(prop.name.Equals("boxTag"))
                            {


                                Rect box = layer.hitboxes[anim.GetCurrentFrame()].box;
                                Sprite currSprite = anim.GetSheet().spriteList[anim.GetCurrentFrame()];


                                // Box centre in sprite pixels, measured from the pivot and divided
                                // by pixels per unit; y is flipped because box.y counts down from
                                // the top. Example: box x 10, width 4, pivot x 8 at 16 ppu gives
                                // (10+2-8)/16 = 0.25; sprite height 32, box y 20, height 4, pivot
                                // y 0 gives (32-20-2)/16 = 0.625.
                                Vector2 spritePos = new Vector2(
                                    (box.x + box.width * 0.5f - currSprite.pivot.x)/currSprite.pixelsPerUnit,
                                    (currSprite.rect.height - box.y - box.height * 0.5f - currSprite.pivot.y)/currSprite.pixelsPerUnit
                                    );

                                // A negative x scale means the animator is mirrored, so the offset
                                // is mirrored to match.
                                if(anim.transform.localScale.x < 0)
                                {
                                    spritePos.x = -spritePos.x;
                                }


                                FindEffect(prop.stringVal,spritePos, anim.transform);
                            }
                        }
                    }
                }
            }
        }   
    }

    /// <summary>
    /// Tags with no case here spawn nothing. The Vector2 sum becomes a Vector3 with z 0.
    /// </summary>
    public void FindEffect(string s, Vector2 offset, Transform parent)
    {

        switch (s)
        {
            case "Dust":
                SpawnEffect(s_step_dust, (Vector2)parent.position + offset, parent);
                break;

            case "DustInv":
                SpawnEffect(s_step_dust, (Vector2)parent.position + offset, parent, false, false, true); 
                break;

            case "Skid":
                SpawnEffect(s_skid_dust, (Vector2)parent.position + offset, parent, false, true, false);
                break;

            case "Jump":
                SpawnEffect(s_jump_dust, (Vector2)parent.position + offset, parent);
                break;
        }
    }

    public void SpawnEffect(Retro.Sheet animation, Vector3 position, Transform parent)
    {
        SpawnEffect(animation, position, parent, false, false, false);
    }

    public void SpawnEffect(Retro.Sheet animation, Vector3 position, Transform parent, bool lockToParent, bool flipHorizontal, bool flipVertical)
    {
        Transform instance;
        // Reuses the oldest freed instance first; the pool grows only when the queue is empty.
        if (freeEffectsQueue.Count > 0)
        {
            instance = freeEffectsQueue.Dequeue();
        }
        else
        {
            instance = Instantiate(animationEffectPrefab);
        }
        instance.gameObject.SetActive(true);

        // Unlocked effects go under the pool, so they stay where they spawned instead of moving
        // with the parent.
        if (lockToParent)
        {
            instance.parent = parent;
        }
        else
        {
            instance.parent = transform;
        }

        instance.position = position;
        // Restarted, since a reused instance may still hold this sheet, played to its end.
        instance.GetComponent<TelnorixAnimator>().Play(animation, instance.GetComponent<TelnorixAnimator>().frameRate, false, true);

        // Copies the parent's scale so the effect faces the same way, then flips it as asked.
        instance.localScale = parent.transform.localScale;
        instance.GetComponent<TelnorixAnimator>().GetSpriteRenderer().flipX = flipHorizontal;
        instance.GetComponent<TelnorixAnimator>().GetSpriteRenderer().flipY = flipVertical;
    }

    public void Despawn(Transform t)
    {
        // The instance is not deactivated here; AnimationEffect does that right after calling
        // this.
        freeEffectsQueue.Enqueue(t);
    }

}
