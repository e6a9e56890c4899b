/*
 * Enemy controller built on a two-level state machine: a state (Patrol, Alerted, Attack, Hurt) and
 * an objective inside it. Each frame, Update checks for ground and reads the facing. Only while
 * alive and resting on the ground, it runs the handler for the current state through Act, then
 * uses Look to switch between Patrol and Alerted by casting a ray toward the player's recorded
 * position. When Alerted, the hedgehog walks to a spot beside the player, then spikes, dashes or
 * shoots depending on distance. TakeDamage, the trigger hit and a frame message named "Shoot" feed
 * events in, and PrepareToDie arms a timer that Update turns into Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hedgehog : MonoBehaviour
{

    /// <summary>
    /// Only SetState assigns this. Each change of state also forces the objective.
    /// </summary>
    private HedgehogState state;
    /// <summary>
    /// Sub-step of the current state. SetObjective records a start time when this changes, but
    /// SetState writes None here directly, so that path leaves the start time and objectiveComplete
    /// untouched.
    /// </summary>
    private HedgehogObjective objective;

    public AudioClip hurt;

    // Objective stuff
    bool objectiveComplete;

    /// <summary>
    /// Layers that IsGrounded's overlap box counts as ground.
    /// </summary>
    [SerializeField] private LayerMask m_WhatIsGround;
    public bool grounded;

    public Retro.Sheet s_idle;
    public Retro.Sheet s_hurt;

    public Retro.Sheet s_spike;
    public Retro.Sheet s_dash_start;
    public Retro.Sheet s_dash_active;
    public Retro.Sheet s_knockback;
    public Retro.Sheet s_land;
    public Retro.Sheet s_daze;
    public Retro.Sheet s_death;

    public Retro.Sheet s_shoot;

    public Retro.Sheet s_spine_diag_up;
    public Retro.Sheet s_spine_diag_down;
    public Retro.Sheet s_spine_horizontal;

    public GameObject drop;

    Transform initial;
    TelnorixAnimator animator;
    Rigidbody2D body;

    /// <summary>
    /// Follows the sign of localScale.x. Update re-reads it every frame, and FaceLeft/FaceRight set
    /// both together.
    /// </summary>
    bool facingRight;

    /// <summary>
    /// Target x position: near home for Walk, beside the player for Jockey, and the recorded player
    /// position once a dash starts.
    /// </summary>
    Vector2 destination;
    /// <summary>
    /// Spawn point taken in Start. Walk and Jockey destinations reuse its y, so only their x
    /// matters to WalkTo.
    /// </summary>
    Vector2 initPos;

    /// <summary>
    /// Time.time of the last objective change made through SetObjective. TimeSinceObjective
    /// measures from here.
    /// </summary>
    float objectiveStartTime;

    /// <summary>
    /// Only DoPatrol refreshes this, so Look, dashing and Shoot in the other states use the player
    /// position from the last Patrol frame.
    /// </summary>
    Vector3 targetPos;

    bool dying;
    /// <summary>
    /// Zero means no death is pending. PrepareToDie stores the time, and Update calls Die from it.
    /// </summary>
    float dieTime;

    Liftable liftable;
    /// <summary>
    /// Lift state from the previous frame, so Update can tell when the hedgehog has just landed
    /// back in Grounded.
    /// </summary>
    Liftable.LiftState oldLiftableState;

    bool canAct = true;

    private enum HedgehogState
    {
        Patrol,
        Alerted,
        Attack,
        Hurt
    }

    private enum HedgehogObjective
    {
        Walk,
        Wait,
        Jockey,
        Spike,
        Shoot,
        Dash,
        Daze,
        None
    }

    // Use this for initialization
    void Start()
    {
        // All three must be on the same object: Update dereferences liftable and animator every
        // frame.
        body = transform.GetComponent<Rigidbody2D>();
        animator = transform.GetComponent<TelnorixAnimator>();
        liftable = GetComponent<Liftable>();
        animator.Play(s_idle, 3f);
        initPos = transform.position;
        // A zero x scale reads as facing left.
        facingRight = (transform.localScale.x > 0) ? true : false;
    }

    // Update is called once per frame
    void Update()
    {
        grounded = IsGrounded();
        facingRight = (transform.localScale.x > 0) ? true : false;

        // All behaviour runs only when not dying and the Liftable reports Grounded. While lifted
        // or thrown, only oldLiftableState keeps updating.
        if (!dying && liftable.state == Liftable.LiftState.Grounded)
        {

            // Landing after being carried or thrown (for example by Slam) drops any state back to
            // Patrol.
            if (oldLiftableState != liftable.state && liftable.state == Liftable.LiftState.Grounded)
            {
                SetState(HedgehogState.Patrol);
            }

            // While the animator is paused, such as during a hit stop, no decisions are made.
            if (!animator.paused)
            {
                Act();
            }
            // Look is skipped in Hurt and Attack so the sight check cannot cut a recovery or an
            // attack short.
            if (!(state == HedgehogState.Hurt || state == HedgehogState.Attack))
            {
                Look();
            }

            // A pending death fires after 0.1 s, or sooner once grounded. Example: PrepareToDie at
            // t=5.0 while airborne gives Die on the first frame after t=5.1, unless the hedgehog
            // lands first.
            if (dieTime != 0f)
            {
                if (Time.time - dieTime > 0.1f || grounded)
                {
                    Die();
                }
            }
        }
        // Stored after the checks, so next frame compares against this frame's value.
        oldLiftableState = liftable.state;

    }

    #region State Machine

    /// <summary>
    /// Faces the player first, so faceMul points toward the player and the knockback velocity
    /// points away. Facing right gives (-2.5, 3.4). The knockback path is taken while dashing,
    /// while already knocked back, on a hit from a collider named "Parry", or while airborne.
    /// Otherwise it plays a flinch that DoHurt ends when the sheet stops.
    /// </summary>
    public void TakeDamage(BoxCollider2D col)
    {
        SetState(HedgehogState.Hurt);
        SetObjective(HedgehogObjective.None);
        // The objective may have been None already, which SetObjective leaves as it was.
        objectiveComplete = false;
        FaceArmin();
        float faceMul = (facingRight) ? 1 : -1;
        bool isParry = false;
        if(col.transform.name.Equals("Parry"))
        {
            isParry = true;
        }
        if (animator.IsPlayingSheet(s_dash_active) || animator.IsPlayingSheet(s_dash_start) || animator.IsPlayingSheet(s_knockback) || isParry || !IsGrounded())
        {
            animator.Play(s_knockback, 15f, true, true);
            Engine.SFXSource1.PlayOneShot(hurt, 0.75f);
            transform.GetComponent<Rigidbody2D>().velocity = new Vector3(2.5f * -faceMul, 3.4f, 0f);
        }
        else
        {
            animator.Play(s_hurt, 10f, false, true);
            Engine.SFXSource1.PlayOneShot(hurt, 0.75f);
        }
    }

    /// <summary>
    /// Only arms the timer; Update performs the actual Die.
    /// </summary>
    public void PrepareToDie()
    {
        dieTime = Time.time;
    }

    /// <summary>
    /// Spawns an explosion, three coins and the drop prefab, then deactivates the object, so Update
    /// stops until Respawn.
    /// </summary>
    public void Die()
    {
        dying = true;
        GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 10);
        GameObject.Find("GameEngine").GetComponent<Engine>().DropCoins(transform.gameObject, 3);
        GameObject.Find("GameEngine").GetComponent<Engine>().DropGeneric(transform.gameObject, drop, 0.2f);
        gameObject.SetActive(false);
    }

    IEnumerator DestroyThis()
    {
        yield return new WaitForSeconds(0.06f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the death flags and refills Life energy to its maximum. State and objective keep
    /// their last values.
    /// </summary>
    public void Respawn()
    {
        gameObject.SetActive(true);
        dying = false;
        dieTime = 0f;
        animator.Play(s_idle, 3f);
        Life life = GetComponent<Life>();
        life.Revive();
        life.energy = life.maxEnergy;
    }

    public void Look()
    {
        // The ray stops at the first collider on any of these five layers. The player counts as
        // seen only when the first hit is the player's transform.
        int mask = (1 << 8) | (1 << 10) | (1 << 11) | (1 << 12) | (1 << 23);
        RaycastHit2D hit;
        // In Patrol it only looks ahead: the target must be on the side it faces. Alerted looks in
        // any direction. Any other case returns to Patrol.
        if (state == HedgehogState.Patrol && ((facingRight && targetPos.x > transform.position.x) || (!facingRight && targetPos.x < transform.position.x)))
        {
            hit = Physics2D.Raycast(transform.position, targetPos - transform.position, 2.56f, mask);
        }
        else if (state == HedgehogState.Alerted)
        {
            hit = Physics2D.Raycast(transform.position, targetPos - transform.position, 2.56f, mask);
        }
        else
        {
            SetState(HedgehogState.Patrol);
            return;
        }

        // A hit on something other than the player leaves the state as it is. Hitting nothing at
        // all within 2.56 units returns to Patrol.
        if (hit.transform != null)
        {
            if (hit.transform == Engine.player.transform)
            {
                SetState(HedgehogState.Alerted);
            }
        }
        else
        {
            SetState(HedgehogState.Patrol);
        }
    }

    public void Act()
    {
        if (state == HedgehogState.Patrol)
        {
            DoPatrol();
        }
        else if (state == HedgehogState.Alerted)
        {
            DoAlerted();
        }
        else if (state == HedgehogState.Attack)
        {
            DoAttack();
        }
        else if (state == HedgehogState.Hurt)
        {
            DoHurt();
        }

        // Set after the handler runs, so a state change made inside it already picks the gravity
        // for this frame. Attacks fall at double gravity.
        body.gravityScale = (state == HedgehogState.Attack) ? 2 : 1;
    }

    /// <summary>
    /// Does nothing when the state is unchanged, so staying Alerted does not re-roll the Jockey
    /// destination. Only Alerted goes through SetObjective. The other states overwrite the
    /// objective directly.
    /// </summary>
    private void SetState(HedgehogState newState)
    {
        if (!newState.Equals(state))
        {
            if (newState == HedgehogState.Patrol)
            {
                state = HedgehogState.Patrol;
                objective = HedgehogObjective.None;
            }
            if (newState == HedgehogState.Alerted)
            {
                state = HedgehogState.Alerted;
                SetObjective(HedgehogObjective.Jockey);
            }
            if (newState == HedgehogState.Attack)
            {
                state = HedgehogState.Attack;
                objective = HedgehogObjective.None;
            }
            if (newState == HedgehogState.Hurt)
            {
                state = HedgehogState.Hurt;
                objective = HedgehogObjective.None;
                canAct = false;
            }
        }
    }

    /// <summary>
    /// Does nothing if the objective is unchanged. Otherwise it prepares Walk/Jockey destinations,
    /// stamps objectiveStartTime and clears objectiveComplete.
    /// </summary>
    private void SetObjective(HedgehogObjective newObjective)
    {
        if (!newObjective.Equals(objective))
        {
            if (newObjective == HedgehogObjective.Walk)
            {
                // Random x within ±1 of home, and the hedgehog turns toward it.
                destination = new Vector2(initPos.x + Random.Range(-1f, 1f), initPos.y);
                if (destination.x - transform.position.x < 0f)
                {
                    FaceLeft();
                }
                else
                {
                    FaceRight();
                }
                objective = HedgehogObjective.Walk;
            }
            if (newObjective == HedgehogObjective.Jockey)
            {
                // Picks a spot 0.64–0.96 units from the player on the hedgehog's own side.
                // Example: player x=3 and hedgehog x=5 give a destination x between 3.64 and 3.96.
                if (Engine.player.transform.position.x < transform.position.x)
                {
                    destination = new Vector2(Engine.player.transform.position.x + Random.Range(0.64f, 0.96f), initPos.y);
                }
                else
                {
                    destination = new Vector2(Engine.player.transform.position.x - Random.Range(0.64f, 0.96f), initPos.y);
                }
                objective = HedgehogObjective.Jockey;
            }
            if (newObjective == HedgehogObjective.Wait)
            {
                objective = HedgehogObjective.Wait;
            }
            if (newObjective == HedgehogObjective.Spike)
            {
                objective = HedgehogObjective.Spike;
            }
            if (newObjective == HedgehogObjective.Dash)
            {
                objective = HedgehogObjective.Dash;
            }
            if (newObjective == HedgehogObjective.Shoot)
            {
                objective = HedgehogObjective.Shoot;
            }
            if (newObjective == HedgehogObjective.Daze)
            {
                objective = HedgehogObjective.Daze;
            }
            if (newObjective == HedgehogObjective.None)
            {
                objective = HedgehogObjective.None;
            }
            objectiveStartTime = Time.time;
            objectiveComplete = false;
        }
    }

    public void DoPatrol()
    {
        // Idle, and it records the player's position as the target that Look and the attacks use.
        animator.Play(s_idle, 3f);

        targetPos = Engine.player.transform.position;
    }

    public void DoAlerted()
    {
        FaceArmin();
        // The spike range (<0.64) and dash range (1.3–2) do not overlap, so at most one attack
        // starts per frame. The spike also needs ground ahead.
        if (IsInSpikeRange() && IsSafeToWalk())
        {
            SetState(HedgehogState.Attack);
            SetObjective(HedgehogObjective.Spike);

        }
        if (IsInDashRange())
        {
            // The dash needs the player within 0.32 vertically, so it runs along the same floor.
            // Otherwise it shoots spines.
            if (Mathf.Abs(targetPos.y - transform.position.y) < 0.32f)
            {
                SetState(HedgehogState.Attack);
                SetObjective(HedgehogObjective.Dash);
            }
            else
            {
                SetState(HedgehogState.Attack);
                SetObjective(HedgehogObjective.Shoot);
            }
        }
        // After an attack is chosen, the objective is no longer Jockey or Wait, so the rest of
        // this method does nothing this frame.
        if (objective == HedgehogObjective.Jockey)
        {
            animator.Play(s_idle, 3f);
            // Within 0.08 of the spot, it waits. WalkTo never moves it past a ledge, so at an edge
            // it can stay in Jockey standing still.
            if (Mathf.Abs(destination.x - transform.position.x) > 0.08f)
            {
                WalkTo(destination);
            }
            else
            {
                SetObjective(HedgehogObjective.Wait);
            }
        }
        // After 0.75 s of waiting, it picks a new spot, unless the player is within spike range.
        // There, the spike check above handles it once it is safe to walk.
        if (objective == HedgehogObjective.Wait && TimeSinceObjective() > 0.75f)
        {
            if(!IsInSpikeRange())
            {
                SetObjective(HedgehogObjective.Jockey);
            }
        }
    }

    public void DoAttack()
    {
        if (!objectiveComplete)
        {
            if (objective == HedgehogObjective.Spike)
            {

                // Starts the spike sheet once. When it has finished, the hedgehog returns to
                // Patrol with idle.
                if (animator.GetSheet() != s_spike)
                {
                    animator.Play(s_spike, false);
                }
                else if (!animator.IsPlaying())
                {
                    SetState(HedgehogState.Patrol);
                    animator.Play(s_idle);
                }
            }
            if (objective == HedgehogObjective.Shoot)
            {

                // Shoot works the same way. The spines themselves spawn when a frame's properties
                // carry the "Shoot" message.
                if (animator.GetSheet() != s_shoot)
                {
                    animator.Play(s_shoot, false);
                }
                else if (!animator.IsPlaying())
                {
                    SetState(HedgehogState.Patrol);
                    animator.Play(s_idle);
                }
            }
            if (objective == HedgehogObjective.Dash)
            {
                if (animator.GetSheet() != s_dash_start && animator.GetSheet() != s_dash_active)
                {
                    // Starts the dash and locks the destination to the target recorded during
                    // Patrol.
                    animator.PlayTransition(s_dash_start, 8f, s_dash_active, 12f);
                    destination = targetPos;
                }
                if (animator.IsPlayingSheet(s_dash_active))
                {
                    // Ends on reaching the destination x (within 0.08) or after 2 s, but only on
                    // the ground. In the air it keeps dashing.
                    if ((Mathf.Abs(transform.position.x - destination.x) < 0.08f || TimeSinceObjective() > 2f))
                    {
                        if (grounded)
                        {
                            SetState(HedgehogState.Patrol);
                            animator.Play(s_idle);
                        }
                    }
                    // Running into a layer-10 collider within 0.16 ahead bounces it back the same
                    // way as a knockback hit, puts it in Hurt and applies a hit stop.
                    if (IsHittingWall())
                    {

                        animator.Play(s_knockback, 15f, true, true);
                        Engine.SFXSource1.PlayOneShot(hurt, 0.75f);
                        float faceMul = (facingRight) ? 1 : -1;
                        transform.GetComponent<Rigidbody2D>().velocity = new Vector3(2.5f * -faceMul, 3.4f, 0f);
                        SetState(HedgehogState.Hurt);
                        SetObjective(HedgehogObjective.None);
                        StartCoroutine(animator.HitStop(Engine.standardHitStop));
                    }
                }
            }
        }
    }

    public void DoHurt()
    {
        // Daze shows the land-to-daze animation for 1 s. After that objectiveComplete is set, and
        // the else branch below returns to Patrol.
        if (objective == HedgehogObjective.Daze)
        {
            if (TimeSinceObjective() < 1f)
            {
                animator.PlayTransition(s_land, 8f, s_daze, 8f, false);
                objectiveComplete = false;
            }
            else
            {
                objectiveComplete = true;
            }
        }
        if (!objectiveComplete)
        {
            if (objective == HedgehogObjective.None)
            {
                if (animator.IsPlayingSheet(s_knockback))
                {
                    // A knockback turns into Daze only once grounded and after more than 3 frames
                    // of knockback, so the launch frame itself does not count as landing.
                    if (grounded && animator.GetPlayedFrames() > 3)
                    {
                        SetObjective(HedgehogObjective.Daze);
                    }
                }
                else if (!animator.IsPlaying())
                {
                    animator.Play(s_idle, 2f);
                    SetState(HedgehogState.Patrol);
                }
            }
        }
        else
        {
            SetState(HedgehogState.Patrol);
            animator.Play(s_idle, 2f);
        }
    }
    #endregion



    #region Abilities

    public void Shoot()
    {
        HedgehogSpinePool pool = HedgehogSpinePool.current;

        // Six spines in total: two horizontal and two diagonal, with the bool passed once as false
        // and once as true for each pair. The diagonal ones aim down if the recorded target is
        // lower, otherwise up.
        pool.SpawnSpine(transform.position, s_spine_horizontal, false);
        pool.SpawnSpine(transform.position, s_spine_horizontal, true);

        if (targetPos.y < transform.position.y)
        {
            pool.SpawnSpine(transform.position, s_spine_diag_down, false);
            pool.SpawnSpine(transform.position, s_spine_diag_down, true);
        }
        else
        {
            pool.SpawnSpine(transform.position, s_spine_diag_up, false);
            pool.SpawnSpine(transform.position, s_spine_diag_up, true);
        }
    }
    #endregion



    #region Utilities

    /// <summary>
    /// Sets the x scale to exactly 1, dropping any other magnitude.
    /// </summary>
    public void FaceRight()
    {
        Vector3 tScale = transform.localScale;
        facingRight = true;
        tScale.x = 1;
        transform.localScale = tScale;
    }

    public void FaceLeft()
    {
        Vector3 tScale = transform.localScale;
        facingRight = false;
        tScale.x = -1;
        transform.localScale = tScale;
    }

    /// <summary>
    /// Turns toward the player. Equal x counts as right.
    /// </summary>
    public void FaceArmin()
    {
        if (Engine.player.transform.position.x < transform.position.x)
        {
            FaceLeft();
        }
        else
        {
            FaceRight();
        }
    }

    /// <summary>
    /// Sets the x velocity to ±1 and keeps y. Inside the ±0.08 dead zone, or with no ground ahead,
    /// the velocity is left untouched. Example: pos.x - x = 0.5 with ground ahead gives vx = 1.
    /// </summary>
    public void WalkTo(Vector2 pos)
    {
        if (pos.x - transform.position.x > 0.08f && IsSafeToWalk())
        {
            body.velocity = new Vector2(1, body.velocity.y);
        }
        else if (pos.x - transform.position.x < -0.08f && IsSafeToWalk())
        {
            body.velocity = new Vector2(-1, body.velocity.y);
        }

    }

    /// <summary>
    /// Ray starts 0.16 below the center and goes 0.32 diagonally down and forward. It returns true
    /// only if it hits a layer-11 collider ahead.
    /// </summary>
    public bool IsSafeToWalk()
    {
        int mask = (1 << 11);
        RaycastHit2D hit;
        if (facingRight)
        {
            hit = Physics2D.Raycast(transform.position - new Vector3(0f, 0.16f), new Vector2(0.5f, -0.5f), 0.32f, mask);
        }
        else
        {
            hit = Physics2D.Raycast(transform.position - new Vector3(0f, 0.16f), new Vector2(-0.5f, -0.5f), 0.32f, mask);
        }

        if (hit.transform != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsInSpikeRange()
    {
        float dist = Vector2.Distance(Engine.player.transform.position, transform.position);
        if (dist < 0.64f)
        {
            return true;
        }
        return false;
    }

    public bool IsInDashRange()
    {
        float dist = Vector2.Distance(Engine.player.transform.position, transform.position);
        // Strictly between 1.3 and 2. Distances of 0.64–1.3 trigger no attack and keep it
        // jockeying.
        if (dist < 2f && dist > 1.3f)
        {
            return true;
        }
        return false;
    }

    public bool IsGrounded()
    {
        // Box 0.2 wide and 0.08 tall just below the center, between 0.18 and 0.26 under it.
        Vector2 pt1 = new Vector2(transform.position.x - 0.1f, transform.position.y - 0.18f);
        Vector2 pt2 = new Vector2(transform.position.x + 0.1f, transform.position.y - 0.26f);

        Collider2D[] colliders = Physics2D.OverlapAreaAll(pt1, pt2, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {

            // Skips the hedgehog's own collider and its direct children's colliders. Any other
            // collider in the box counts as ground.
            if (colliders[i].gameObject != gameObject)
            {
                if (colliders[i].transform.parent != null)
                {
                    if (colliders[i].transform.parent.gameObject != gameObject)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsHittingWall()
    {
        int mask = (1 << 10);
        // Checks 0.16 ahead in the facing direction on layer 10 only.
        Vector3 dir = (facingRight) ? new Vector3(1, 0) : new Vector3(-1, 0);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 0.16f, mask);
        if (hit.collider != null)
        {
            return true;
        }
        return false;
    }

    private float TimeSinceObjective()
    {
        return Time.time - objectiveStartTime;
    }

    /// <summary>
    /// Turns away from the collider, so the throw force (±7, 10.5) sends it away from whatever
    /// slammed it. Lift must come before Throw.
    /// </summary>
    public void Slam(Collider2D col)
    {
        if (col.transform.position.x > transform.position.x)
        {
            FaceLeft();
        }
        else
        {
            FaceRight();
        }

        Vector3 force = (facingRight) ? new Vector2(7, 10.5f) : new Vector2(-7, 10.5f);
        GetComponent<Liftable>().Lift();
        GetComponent<Liftable>().Throw(force);
    }

    #endregion


    /// <summary>
    /// The force is mirrored when facing left. On an axis not flagged, absolute mode keeps the
    /// current velocity and additive mode adds zero. Example: x only, setAbsolute, force (3,5),
    /// facing left gives velocity (-3, current vy). message must not be null.
    /// </summary>
    void ApplyFrameProperties(Retro.Properties props)
    {
        Vector3 forceVector = new Vector3(props.force.x, props.force.y);
        if (!facingRight)
        {
            forceVector.x = -forceVector.x;
        }
        if (props.x || props.y)
        {
            if (!props.x)
            {
                forceVector.x = props.setAbsolute ? body.velocity.x : 0f;
            }
            if (!props.y)
            {
                forceVector.y = props.setAbsolute ? body.velocity.y : 0f;
            }
            if (props.setAbsolute)
            {
                body.velocity = forceVector;
            }
            else
            {
                body.AddForce(forceVector);
            }

        }
        if (props.message.Equals("Shoot"))
        {
            Shoot();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // && binds tighter than ||, so this reads (own layer 12 and other 15) or (own layer 14 and
        // other 13).
        if (transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15 || transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13)
        {
            // Hits count only while resting on the ground, not while being carried or thrown.
            if (liftable.state == Liftable.LiftState.Grounded)
            {
                gameObject.GetComponent<Life>().GetHurt(col);
            }
        }
    }
}
