/*
 * Drives a 2D side-scrolling player character: running, skidding, dashing, jumping, wall sliding
 * and wall jumping, ledge grabs, rolls, guard and parry, ground and air attack combos, eating and
 * item pickups. Input arrives through updateButtons and is stored in fields. Update refreshes the
 * ground, wall and ledge probes and then runs Move for jumps, attacks, rolls and wall or ledge
 * moves. FixedUpdate sets horizontal run velocity and facing, resolves double taps into dashes,
 * and calls CheckActing to advance combos and end actions. The acting, canAttack and canMove flags
 * are opened and closed by EnterActing, ExitActing and the animation frame messages handled in
 * ApplyFrameProperties, and most timers are Time.time stamps compared against fixed windows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Helpers;

public class ArminBehaviour : MonoBehaviour
{
    /// <summary>
    /// Horizontal run speed. It is set straight into the velocity with no acceleration, multiplied
    /// by 1.25 for wall jumps, and used for both axes when moving on slopes.
    /// </summary>
    [SerializeField] private float maxSpd = 1.5f;
    /// <summary>
    /// Dash speed, multiplied by the facing sign (localScale.x) in CheckActing for as long as the
    /// dash sheet is current.
    /// </summary>
    private float dashSpd = 2.25f;
    [SerializeField] private float jumpForce = 30.0f;
    [SerializeField] private LayerMask whatIsGround;
    private SpriteRenderer spriteRenderer;
    private TelnorixAnimator animator;
    private SpriteRenderer itemRenderer;

    public Retro.Sheet s_combo1, s_combo2, s_combo3,
    s_air_combo1, s_air_combo2, s_air_combo3,
    knife_combo1, knife_combo2, knife_combo3,
    sword_combo1, sword_combo2, sword_combo3,
    great_combo1, great_combo2, great_combo3,
    s_idle, s_run, s_dash, s_jump_attack,
    s_jump, s_jump_t, s_fall, s_fall_t, s_skid, s_hurt, s_death,
    s_guard, s_parry, s_wall_slide, s_lower_transition, s_lowered, s_eat, s_roll,
    s_ledge_grab, s_ledge_getup, s_ledge_roll, s_land;

    public AudioClip step, swing, chomp, die, replenish;

    string currentAnimation, lastAnimation;
    /// <summary>
    /// facingRight, walled and grounded are recomputed from the transform and the physics probes
    /// every Update. ledgeDrop stays true for 0.2 s after a player drops off a ledge, so the ledge
    /// snap in Move does not grab the same ledge again straight away.
    /// </summary>
    private bool facingRight = true, walled, ledgeDrop;
    private V_Input move_v;
    /// <summary>
    /// dTInput holds the double-tap direction latched by updateButtons. doubleTap is that direction
    /// only for the fixed step in which the 7-frame window resolves.
    /// </summary>
    private H_Input move_h, doubleTap, dTInput;
    private bool dTHold, pressed_v, pressed_h, attack_pressed, roll, jump, doubleJump, hasJumped;
    /// <summary>
    /// dTFrame is the fixed frame count when a double tap was latched. jumpBuffer is the last time
    /// jump was held, and hasBufferedJump accepts it for 0.08 s.
    /// </summary>
    private float dTFrame, jumpBuffer;
    private Rigidbody2D body;
    private Vector3 lastPos;
    private Vector2 newVelocity;
    /// <summary>
    /// canAttack and canMove are closed by EnterActing and reopened by ExitActing or by the
    /// "CanAttack" and "CanMove" frame messages, which is what gates combo chaining and combo
    /// cancelling.
    /// </summary>
    public bool grounded, canAttack = true, canMove = true;
    private bool airAttacked;
    private int stairsCounter;
    public bool canParry, acting;
    /// <summary>
    /// attackPressedBuffer is the 0.22 s window in which a stored attack press can still chain a
    /// combo. atkSpeed is passed to the animator as the attack playback rate. Awake sets atkSpeed
    /// to 13 and attackCost to 3.
    /// </summary>
    private float attackPressedBuffer = 0.22f, timeAtLastAttackPressed, timeAtLedgeDrop, jumpTime, timeAtActing, attackCost = 2, airAttackCost = 5, atkSpeed;
    private int airAttacks;
    /// <summary>
    /// runCost is the energy spent per fixed step while dashing. baseEnergyRecovery is the
    /// regeneration base per fixed step, which grows with the time spent not acting.
    /// </summary>
    private float runCost = 0.06f, baseEnergyRecovery = 0.03f, defaultGravity;
    public bool grabbed, playerControl = true;
    /// <summary>
    /// damaged is the time of the last hit. Movement and CheckActing stay locked for 0.25 s after
    /// it.
    /// </summary>
    float damaged, TimeAtLostEnergy;
    /// <summary>
    /// A condition and function pair that CheckConditionalDelegate polls every Update. The function
    /// runs once, the first time the condition returns true.
    /// </summary>
    public Engine.QueuedCondition myQueuedCondition;
    public Engine.QueuedFunction myQueuedFunction;
    private Interactable myInteractable;
    public GameObject spawnableEnemy;
    public QuestFlag learnParry;
    public QuestFlag oldMan;
    public QuestFlag wakeUp;
    private Life life;
    Collider2D ledge;
    public Retro.Sheet[] knife_combo;
    public Retro.Sheet[] sword_combo;
    public Retro.Sheet[] great_combo;
    /// <summary>
    /// The combo sheet array currently in use. CheckActing finds the playing sheet's index in it
    /// and advances to the next index.
    /// </summary>
    private Retro.Sheet[] combo;
    /// <summary>
    /// wjTime starts the 0.35 s wall-jump window used by IsWallJumping. wjCancelTime is the last
    /// time the player was not pressing away from the wall.
    /// </summary>
    private float wjCancelTime = 0, wjTime = 0;
    public bool hasWeapon;
    private float itemGetTime;
    public bool itemGet;
    private bool isHurt;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        life = GetComponent<Life>();
        lastPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        animator = transform.GetComponent<TelnorixAnimator>();
        animator.Play(s_idle, true);
        canParry = GameSystem.data.CheckQuestFlag(learnParry);
        canParry = true;

        hasWeapon = GameSystem.data.CheckQuestFlag(oldMan);

        spriteRenderer = transform.Find("Sprite").GetComponentInChildren<SpriteRenderer>();
        itemRenderer = transform.Find("ItemSprite").GetComponentInChildren<SpriteRenderer>();
        // Saved because slopes, grabs and grounded cutscenes set gravityScale to 0. Update and
        // HandleSlopes restore this value.
        defaultGravity = body.gravityScale;
        combo = sword_combo;
        attackCost = 3;
        atkSpeed = 13;
    }

    private void FixedUpdate()
    {
        // Cleared on every step, so a double-tap direction is visible for one fixed step at most.
        doubleTap = H_Input.None;
        // Example: a tap is latched at fixed frame 100. If the key is released at frame 103, this
        // branch fires and the tap is spent without a dash. If it is still held at frame 107, the
        // next branch sets dTHold and the dash starts.
        if (Engine.fixedFrameCount - dTFrame <= 7 && move_h == H_Input.None)
        {
            doubleTap = dTInput;
            dTHold = false;
            // Moving dTFrame 60 frames back pushes the difference past 7, so neither branch fires
            // again and updateButtons can latch a new tap at once.
            dTFrame = Engine.fixedFrameCount - 60;
        }
        if (Engine.fixedFrameCount - dTFrame == 7)
        {
            doubleTap = dTInput;

            if (move_h != H_Input.None) dTHold = true;
            else dTHold = false;
        }

        // Ground movement is skipped while acting, during the 0.25 s after a hit, and while the
        // hurt or ledge getup and roll animations play.
        if (!acting && playerControl && Time.time - damaged > 0.25f && !animator.IsPlayingSheet(s_hurt) && !animator.IsPlayingSheet(s_ledge_getup) && !animator.IsPlayingSheet(s_ledge_roll))
        {
            // In the air against a wall, horizontal input is left to the wall handling in Move.
            if (!walled || grounded)
            {
                if (move_h.Equals(H_Input.Right) && !IsWallJumping())
                {
                    // Pressing against the current motion first shrinks the velocity to 70% each
                    // fixed step (the skid), for example -1.5, -1.05, -0.735, until it drops under
                    // 0.05. Only then is full speed set.
                    if (body.velocity.x < -0.05f)
                    {
                        body.velocity = new Vector2(body.velocity.x * 0.7f, body.velocity.y);
                        if (grounded)
                        {
                            animator.Play(s_skid, true);
                        }
                    }
                    else
                    {
                        body.velocity = new Vector2(maxSpd, body.velocity.y);
                        if (grounded) animator.Play(s_run, 12.5f, true);
                    }
                }
                else if (move_h.Equals(H_Input.Left) && !IsWallJumping())
                {
                    if (body.velocity.x > 0.05f)
                    {
                        body.velocity = new Vector2(body.velocity.x * 0.7f, body.velocity.y);
                        if (grounded)
                        {
                            animator.Play(s_skid, true);
                        }
                    }
                    else
                    {
                        body.velocity = new Vector2(-maxSpd, body.velocity.y);
                        if (grounded) animator.Play(s_run, 12f, true);
                    }
                }
                else if (move_h.Equals(H_Input.None) && grounded)
                {
                    // With no input on the ground the same 0.7 decay applies, and the velocity
                    // snaps to zero under 0.05 so the decay does not trail off forever.
                    if (Mathf.Abs(body.velocity.x) > 0.05)
                    {
                        body.velocity = new Vector2(body.velocity.x * 0.7f, body.velocity.y);
                    }
                    else
                    {
                        body.velocity = new Vector2(0, body.velocity.y);
                    }

                    if (move_v.Equals(V_Input.Down))
                    {
                        animator.PlayTransition(s_lower_transition, 8, s_lowered, 8, true);
                    }
                    else
                    {
                        // When a finished roll or ledge roll is still the current sheet, facing is
                        // flipped once. Playing idle next replaces that sheet, so the flip does
                        // not repeat on the next step.
                        if (animator.GetSheet() == s_roll || animator.GetSheet() == s_ledge_roll)
                        {
                            if (!acting && !animator.IsPlaying()) AboutFace();
                        }
                        animator.Play(s_idle, true);
                    }

                }


                // Facing follows input except against a wall in the air or during the wall-jump
                // window, where Move has already turned the character away from the wall.
                if ((!walled && !IsWallJumping()) || grounded)
                {
                    if (move_h.Equals(H_Input.Right) && !facingRight)
                    {
                        AboutFace();
                    }
                    else if (move_h.Equals(H_Input.Left) && facingRight)
                    {
                        AboutFace();
                    }
                }
            }
        }

        // A double tap still held on its 7th frame starts the dash that CheckActing then drives.
        if (dTHold && doubleTap != H_Input.None && grounded && !acting && playerControl && Time.time - damaged > 0.25f)
        {
            // The dash direction comes from the double-tap direction, not from the held key.
            if (doubleTap == H_Input.Right) FaceRight();
            else FaceLeft();
            EnterActing();
            animator.Play(s_dash, true);
        }

        if (playerControl && Time.time - damaged > 0.25f && !animator.IsPlayingSheet(s_hurt))
        {
            CheckActing();
        }

        // Touching ground with canAttack open restores the single air attack.
        if (grounded && canAttack)
        {
            airAttacked = false;
            airAttacks = 1;
        }

        if (!acting)
        {
            // Regeneration grows with the time since the last EnterActing: 0.03 + 0.03 ×
            // (1.5t)^1.5. At t = 2 s this is 0.03 + 0.03 × 3^1.5, about 0.186 per fixed step.
            life.GiveEnergy(baseEnergyRecovery + baseEnergyRecovery * Mathf.Pow((Time.time - timeAtActing) * 1.5f, 1.5f));
        }
    }

    private void Update()
    {
        hasWeapon = true;
        // The weapon is withheld only when the wakeUp flag is set and the oldMan flag is not.
        if (GameSystem.data.CheckQuestFlag(wakeUp) && !GameSystem.data.CheckQuestFlag(oldMan)) { hasWeapon = false; }
        if (ledgeDrop && (Time.time - timeAtLedgeDrop) > 0.2f)
        {
            ledgeDrop = false;
        }
        if (jump)
        {
            jumpBuffer = Time.time;
        }
        // The probes run before Move so that Move and HandleSlopes see this frame's grounded,
        // walled and ledge state.
        facingRight = IsFacingRight();
        walled = IsOnWall();
        grounded = IsGrounded();
        CheckLedge();

        if (playerControl && Time.time - damaged > 0.25f && !animator.IsPlayingSheet(s_hurt) && !animator.IsPlayingSheet(s_ledge_getup) && !animator.IsPlayingSheet(s_ledge_roll))
        {
            Move();
        }
        else if (!animator.paused)
        {
            // While control is locked, gravity is restored and horizontal speed is damped by 5%
            // every rendered frame.
            body.gravityScale = defaultGravity;
            body.velocity = new Vector2(body.velocity.x * 0.95f, body.velocity.y);
        }

        if (!playerControl && grounded)
        {
            // Runs after the branch above, so a grounded character without control ends up with
            // zero gravity.
            body.gravityScale = 0;
        }

        // During an interactable sequence, control is taken away and the character walks each
        // frame toward the collider's scaled offset point. Once within 0.05 it faces back toward
        // the object, idles, runs the interaction and clears it. Example: an offset of 0.5 with a
        // lossy scale of 2 gives a target 1.0 to the right, and a positive offset means the
        // character faces left.
        if (myInteractable != null)
        {
            playerControl = false;
            float _offset = myInteractable.GetCollider().offset.x * myInteractable.GetCollider().transform.lossyScale.x;
            if (!IsPreparedForSequence()) MoveTo(myInteractable.GetPosition() + new Vector3(_offset, 0));
            else
            {
                if (_offset > 0)
                {
                    FaceLeft();
                }
                else
                {
                    FaceRight();
                }
                Idle();
                myInteractable.Execute();

                myInteractable = null;
            }
        }

        // While hurt, invulnerable, above zero health and below max health, the sprite is shown
        // only when Time.time mod 0.2 exceeds 0.1, so it blinks every 0.1 s.
        if (!life.IsVulnerable() && life.health != life.maxHealth && life.health > 0 && isHurt)
            spriteRenderer.enabled = Time.time % .2f > .1f;
        else spriteRenderer.enabled = true;
        if (isHurt && life.IsVulnerable()) isHurt = false;

        CheckEat();
        CheckItemGet();

        CheckConditionalDelegate();
    }

    public void Move()
    {
        if (attack_pressed)
        {
            // The press is stamped before anything else so that CheckActing can chain a combo from
            // a press up to 0.22 s old.
            timeAtLastAttackPressed = Time.time;
        }

        if (!acting)
        {
            if (grounded)
            {
                if (jump)
                {
                    Jump();
                }
                else if (doubleJump && jump)
                {
                    doubleJump = false;
                    body.velocity = new Vector2(body.velocity.x, jumpForce);
                }
                else if (attack_pressed)
                {

                    // A pending hasJumped means vertical motion is cancelled before a ground
                    // attack or guard starts.
                    if (hasJumped)
                    {
                        body.velocity = new Vector2(body.velocity.x, 0);
                    }
                    // Down plus attack starts the guard stance. OnTriggerEnter2D turns a hit
                    // during its first two played frames into a parry.
                    if (move_v.Equals(V_Input.Down) && canParry && hasWeapon)
                    {
                        animator.Play(s_guard, false);
                        EnterActing();
                    }
                    else
                    {
                        // Only half of attackCost must be available to start, but the full cost is
                        // spent. Setting the press stamp to 0 spends the press, so CheckActing
                        // does not chain it into the second hit.
                        if (life.energy >= attackCost / 2f && hasWeapon)
                        {
                            EnterActing();

                            animator.Play(combo[0], atkSpeed, false);
                            timeAtLastAttackPressed = 0;
                            life.SpendEnergy(attackCost);
                        }
                    }
                }
                else
                {
                    // A roll needs more than 5 energy and a held direction. It costs 7 energy,
                    // gives 0.6 s of invulnerability and faces the held direction.
                    if (roll && life.energy > 5 && move_h == H_Input.Right)
                    {
                        EnterActing();
                        FaceRight();
                        life.SpendEnergy(7);
                        animator.Play(s_roll, 14, false);
                        life.Invulnerable(.6f);
                    }
                    if (roll && life.energy > 5 && move_h == H_Input.Left)
                    {
                        EnterActing();
                        FaceLeft();

                        life.SpendEnergy(7);
                        life.Invulnerable(.6f);
                        animator.Play(s_roll, 14, false);
                    }
                }
            }
            else
            {
                // Just above ground and not within 0.25 s of a jump, the character is pulled down
                // at -3 instead of switching to the fall animation.
                if (!IsJumping() && IsAlmostGrounded())
                {
                    body.velocity = new Vector2(body.velocity.x, -3);
                }
                else if (!walled)
                {
                    if (body.velocity.y > 0)
                    {
                        animator.PlayTransition(s_jump_t, 12, s_jump, 12, true);
                    }
                    else
                    {
                        animator.PlayTransition(s_fall_t, 12, s_fall, 12, true);
                    }
                }

                if (walled && !IsWallJumping())
                {
                    // Grabbing a ledge stops all motion and snaps the position to the ledge: 0.08
                    // to its left when the ledge is on the right, 0.22 to its right otherwise, and
                    // 0.2 below it.
                    if (ledge != null && !ledgeDrop)
                    {
                        body.velocity = new Vector2();
                        if (ledge.transform.position.x > transform.position.x)
                        {
                            transform.position = ledge.transform.position + new Vector3(-0.08f, -0.2f);
                            FaceRight();
                        }
                        else
                        {
                            transform.position = ledge.transform.position + new Vector3(0.22f, -0.2f);
                            FaceLeft();
                        }

                        // A buffered jump with down held drops off the ledge. Pressing away from
                        // the wall wall-jumps. Any other buffered jump climbs up 0.16 and plays
                        // the getup, which locks movement in Update and FixedUpdate while it
                        // plays.
                        if (hasBufferedJump())
                        {
                            if (move_v.Equals(V_Input.Down))
                            {
                                ledgeDrop = true;
                                timeAtLedgeDrop = Time.time;
                            }
                            else if ((move_h.Equals(H_Input.Right) && IsOnWallL()) || (move_h.Equals(H_Input.Left) && IsOnWallR()))
                            {
                                animator.PlayTransition(s_jump_t, 12, s_jump, 12, true);
                                grounded = false;
                                hasJumped = true;
                                jumpTime = Time.time;
                                wjTime = Time.time;
                                airAttacks = 1;
                                AboutFace();
                                if (IsOnWallL())
                                {
                                    body.velocity = new Vector2(maxSpd * 1.25f, jumpForce);
                                }
                                else
                                {
                                    body.velocity = new Vector2(-maxSpd * 1.25f, jumpForce);
                                }
                            }
                            else
                            {
                                grounded = false;
                                hasJumped = true;
                                jumpTime = Time.time;
                                wjTime = Time.time;
                                airAttacks = 1;
                                transform.position += new Vector3(0, 0.16f);
                                animator.Play(s_ledge_getup, 10, false);
                            }
                        }
                        else if (roll)
                        {
                            grounded = false;
                            hasJumped = true;
                            jumpTime = Time.time;
                            wjTime = Time.time;
                            airAttacks = 1;
                            transform.position += new Vector3(0, 0.16f);
                            life.SpendEnergy(7);
                            life.Invulnerable(.6f);
                            animator.Play(s_ledge_roll, 12, false);
                        }
                        else
                        {
                            animator.PlayTransition(s_ledge_grab, 10, s_ledge_grab, 10, false, false);
                        }
                    }
                    else //BASE WALL BEHAVIOUR (NO LEDGE)
                    {
                        // Pressing away from the wall for more than 0.1 s gives a small 0.3 push
                        // off the wall and skips the slide code. wjCancelTime is refreshed on
                        // every frame the player is not pressing away, so the first 0.1 s still
                        // slides and still allows a buffered wall jump.
                        if (move_h.Equals(H_Input.Right) && IsOnWallL())
                        {
                            if (Time.time - wjCancelTime > 0.1f)
                            {
                                body.velocity = new Vector2(0.3f, body.velocity.y);
                                return;
                            }
                        }
                        else if (move_h.Equals(H_Input.Left) && IsOnWallR())
                        {
                            if (Time.time - wjCancelTime > 0.1f)
                            {
                                body.velocity = new Vector2(-0.3f, body.velocity.y);
                                return;
                            }
                        }
                        else
                        {
                            wjCancelTime = Time.time;
                        }

                        // While sliding, the character faces away from the wall so that the
                        // wall-jump direction matches.
                        if (IsOnWallR()) FaceLeft();
                        else if (IsOnWallL()) FaceRight();

                        // Descent on a wall is replaced by a fixed -0.4 fall with no horizontal
                        // speed.
                        if (body.velocity.y < 0)
                            body.velocity = new Vector2(0, -0.4f);

                        // A wall jump launches away from the wall at 1.25 × maxSpd (1.875 at the
                        // default speed) and at full jumpForce. For the next 0.35 s FixedUpdate
                        // does not overwrite that horizontal velocity.
                        if (hasBufferedJump() && !ledgeDrop)
                        {
                            animator.PlayTransition(s_jump_t, 12, s_jump, 12, true);
                            grounded = false;
                            hasJumped = true;
                            jumpTime = Time.time;
                            wjTime = Time.time;
                            airAttacks = 1;
                            if (IsOnWallL())
                            {
                                body.velocity = new Vector2(maxSpd * 1.25f, jumpForce);
                            }
                            else
                            {
                                body.velocity = new Vector2(-maxSpd * 1.25f, jumpForce);
                            }
                        }
                        animator.Play(s_wall_slide);
                    }
                }
                else if (airAttacks > 0 && attack_pressed && life.energy >= airAttackCost / 2f && hasWeapon)
                {
                    airAttacked = true;
                    airAttacks = 0;
                    animator.PlayTransition(s_air_combo1, atkSpeed, s_fall, 10, true, true);
                    life.SpendEnergy(airAttackCost);
                    EnterActing();
                }
            }
        }

        // Runs on every Update path through Move, including while acting.
        HandleSlopes();
    }

    private void HandleSlopes()
    {
        // Slope handling waits 0.2 s after a jump so the jump velocity is not overwritten. If the
        // ray hits nothing, its normal is zero and the slope branch is skipped.
        if (grounded && Time.time - jumpTime > 0.2f)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 0.48f, whatIsGround);
            // A normal with |x| above 0.1 counts as a slope. Gravity is switched off and the
            // velocity is set on a fixed 45° diagonal whatever the real angle, giving a speed of
            // about maxSpd × 1.41.
            if (Mathf.Abs(hit.normal.x) > 0.1f)
            {
                body.gravityScale = 0;
                if (move_h.Equals(H_Input.None)) body.velocity = Vector2.zero;
                if (!acting)
                {

                    // A negative ratio y/x means the normal leans left, so the ground rises to the
                    // right: moving right goes up and moving left goes down. A positive ratio
                    // mirrors this.
                    if (hit.normal.y / hit.normal.x < 0)
                    {
                        if (move_h.Equals(H_Input.Right))
                        {
                            body.velocity = new Vector2(maxSpd, maxSpd);
                        }
                        else if (move_h.Equals(H_Input.Left))
                        {
                            body.velocity = new Vector2(-maxSpd, -maxSpd);
                        }
                    }
                    if (hit.normal.y / hit.normal.x > 0)
                    {
                        if (move_h.Equals(H_Input.Right))
                        {
                            body.velocity = new Vector2(maxSpd, -maxSpd);
                        }
                        else if (move_h.Equals(H_Input.Left))
                        {
                            body.velocity = new Vector2(-maxSpd, maxSpd);
                        }


                    }
                }
            }
        }
        else if(!animator.paused)
        {
            body.gravityScale = defaultGravity;
        }
        // Pressing up on the ground while not acting passes the interaction request to the engine.
        if (move_v.Equals(V_Input.Up) && pressed_v && !acting && grounded)
        {
            Engine.DequeueInteraction();
        }
    }

    private void Jump()
    {
        Jump(jumpForce);
    }

    private void Jump(float j)
    {
        grounded = false;
        hasJumped = true;
        jumpTime = Time.time;
        // Pushing the buffer stamp 1 s into the past stops hasBufferedJump from reusing the same
        // press.
        jumpBuffer = Time.time - 1; //clear buffer


        // With down held, the state changes still happen but no upward velocity or jump animation
        // is applied.
        if (!move_v.Equals(V_Input.Down))
        {
            animator.PlayTransition(s_jump_t, 12, s_jump, 12, true);
            body.velocity = new Vector2(body.velocity.x, j);
        }
    }

    public void MoveTo(Vector3 destination)
    {
        // Sets the scale to exactly ±1 and run speed toward the target. Update calls this every
        // frame until IsPreparedForSequence returns true.
        int dir = transform.position.x < destination.x ? 1 : -1;
        transform.localScale = new Vector3(dir, 1, 1);
        body.velocity = new Vector2(maxSpd * dir, body.velocity.y);
        animator.Play(s_run, 12.5f, true);
    }

    public void Idle()
    {
        acting = false;
        body.velocity = new Vector2(0, body.velocity.y);
        animator.Play(s_idle, true);
    }

    public void TakeDamage(BoxCollider2D col)
    {
        // Knockback of 1.4 away from the hit source plus 1.7 upward. It starts the 0.25 s control
        // lockout and 1.5 s of invulnerability, and ends any action so the flags reopen.
        damaged = Time.time;
        if (col.transform.position.x > transform.position.x)
        {
            body.velocity = new Vector2(-1.4f, 1.7f);
        }
        else
        {
            body.velocity = new Vector2(1.4f, 1.7f);
        }
        itemRenderer.sprite = null;
        animator.Play(s_hurt, 8, false);
        life.Invulnerable(1.5f);
        grounded = false;
        ExitActing();
        isHurt = true;
        GameObject.Find("HUD").GetComponent<HUD>().Shake(.5f, 2);
    }

    /// <summary>
    /// Same knockback and lock as the collider overload, but it leaves the held item sprite alone
    /// and does not shake the HUD. FinishGrab uses this overload.
    /// </summary>
    public void TakeDamage(Vector3 attackPosition)
    {
        damaged = Time.time;
        if (attackPosition.x > transform.position.x)
        {
            body.velocity = new Vector2(-1.4f, 1.7f);
        }
        else
        {
            body.velocity = new Vector2(1.4f, 1.7f);
        }
        grounded = false;
        ExitActing();
        isHurt = true;
        animator.Play(s_hurt, 8, false);
        life.Invulnerable(1.5f);
    }

    public void PrepareToDie()
    {
        // Takes control away and moves the sprite to the UI sorting layer at order 101 while the
        // scene fader dims. The death sound goes through the music source.
        playerControl = false;
        animator.Play(s_death, 8, false, true);
        GameObject.Find("SceneFader").GetComponent<Fader>().Dim(true);
        spriteRenderer.sortingLayerName = "UI";
        spriteRenderer.sortingOrder = 101;
        Engine.musicSource.clip = die;
        Engine.musicSource.PlayOneShot(Engine.musicSource.clip);
        GameSystem.data.deaths++;
        StartCoroutine(Engine.GameOver());
    }

    private void AboutFace()
    {
        // Mirrors the character by negating the x scale. IsFacingRight relies on that scale being
        // exactly 1 or -1.
        Vector3 currentScale = transform.localScale;
        currentScale.x *= -1;
        transform.localScale = currentScale;
    }

    public bool IsGrounded()
    {
        // While rising after a jump the character never counts as grounded, so the takeoff frame
        // does not land again at once.
        if (body.velocity.y > 0 && hasJumped) return false;

        // Probes a box 0.14 wide from 0.26 to 0.32 below the pivot and ignores the player's own
        // colliders. A hit also clears hasJumped.
        Vector2 pointA = new Vector2(transform.position.x - 0.07f, transform.position.y - 0.26f);
        Vector2 pointB = new Vector2(transform.position.x + 0.07f, transform.position.y - 0.32f);
        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, whatIsGround);

        for (int i = 0; i < cols.Length; i++)
        {
            if (!Engine.IsArmin(cols[i]))
            {
                hasJumped = false;
                return true;
            }
        }
        return false;
    }

    public bool IsAlmostGrounded()
    {
        // A narrower and deeper box, reaching 0.39 below the pivot. It is used to snap down near
        // ground and to treat the player as grounded while acting, and it also clears hasJumped.
        Vector2 pointA = new Vector2(transform.position.x - 0.05f, transform.position.y - 0.26f);
        Vector2 pointB = new Vector2(transform.position.x + 0.05f, transform.position.y - 0.39f);
        Collider2D[] touchedGround = Physics2D.OverlapAreaAll(pointA, pointB, whatIsGround);

        for (int i = 0; i < touchedGround.Length; i++)
        {
            if (!Engine.IsArmin(touchedGround[i]))
            {
                hasJumped = false;
                return true;
            }
        }
        return false;
    }

    private bool IsOnWall()
    {
        return IsOnWallL() || IsOnWallR() ? true : false;
    }

    private bool IsOnWallL()
    {
        // Only checked in the air, which is why walled is false whenever grounded was true earlier
        // in the same Update. The box spans 0.085 to the left of the pivot on the Walls layer and
        // skips this object and its direct children.
        if (!grounded)
        {
            Vector2 pointA = new Vector2(transform.position.x - 0.085f, transform.position.y + 0.03f);
            Vector2 pointB = new Vector2(transform.position.x, transform.position.y - 0.08f);
            Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, 1 << LayerMask.NameToLayer("Walls"));
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].gameObject != gameObject)
                {
                    if (cols[i].transform.parent != null)
                    {
                        if(cols[i].transform.parent.gameObject != gameObject) return true;
                    }
                    else return true;
                }
            }
        }
        return false;
    }

    private bool IsOnWallR()
    {
        // The mirror of IsOnWallL, spanning 0.085 to the right of the pivot.
        if (!grounded)
        {
            Vector2 pointA = new Vector2(transform.position.x, transform.position.y + 0.03f);
            Vector2 pointB = new Vector2(transform.position.x + 0.085f, transform.position.y - 0.08f);
            Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, 1 << LayerMask.NameToLayer("Walls"));
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].gameObject != gameObject)
                {
                    if (cols[i].transform.parent != null)
                    {
                        if(cols[i].transform.parent.gameObject != gameObject) return true;
                    }
                    else return true;
                }
            }
        }
        return false;
    }

    private bool IsTouchingWall()
    {
        // Covers both sides of the lower body and does not depend on grounded.
        Vector2 pointA = new Vector2(transform.position.x - 0.085f, transform.position.y - 0.04f);
        Vector2 pointB = new Vector2(transform.position.x + 0.085f, transform.position.y - 0.3f);
        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, 1 << LayerMask.NameToLayer("Walls"));
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].gameObject != gameObject)
            {
                if (cols[i].transform.parent != null)
                {
                    if(cols[i].transform.parent.gameObject != gameObject) return true;
                }
                else return true;
            }
        }
        return false;
    }

    private void CheckLedge()
    {
        // Keeps the last Walls-layer collider tagged "Ledge" inside a box 0.18 wide around the
        // upper body, or null when none is found.
        Vector2 pointA = new Vector2(transform.position.x - 0.09f, transform.position.y + 0.1f);
        Vector2 pointB = new Vector2(transform.position.x + 0.09f, transform.position.y - 0.08f);
        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, 1 << LayerMask.NameToLayer("Walls"));
        bool found = false;
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].tag.Equals("Ledge"))
            {
                ledge = cols[i];
                found = true;
            }
        }
        if (!found) ledge = null;

    }

    private bool hasBufferedJump()
    {
        if (Time.time - jumpBuffer < .08f) return true;
        return false;
    }

    private bool IsWallJumping()
    {
        if (Time.time - wjTime < 0.35f) return true;
        return false;
    }

    public void OnStairsEnter(List<GameObject> parameters)
    {
        
        // parameters[1] is the reference point for height and parameters[0] is the object whose
        // layer is changed. Stairs are joined only when pressing up-left from below or down-right
        // from above, which adds the Stairs layer to the ground mask.
        if ((move_v.Equals(V_Input.Up) && move_h.Equals(H_Input.Left) && transform.position.y < parameters[1].transform.position.y) ||
        (move_v.Equals(V_Input.Down) && move_h.Equals(H_Input.Right) && transform.position.y > parameters[1].transform.position.y))
        {
            parameters[0].layer = 8;
            whatIsGround = whatIsGround | 1 << LayerMask.NameToLayer("Stairs");
        }
    }

    public void OnStairsExit(GameObject obj)
    {
        // Undoes OnStairsEnter by setting the object's layer and removing Stairs from the ground
        // mask.
        obj.layer = 20;
        whatIsGround = whatIsGround & ~(1 << LayerMask.NameToLayer("Stairs"));
    }

    private void CheckActing()
    {
        // Nothing here runs during animator hit stop, so acting cannot end mid-freeze.
        if (acting && !animator.IsInHitStop())
        {
            if (!grounded && !IsAlmostGrounded())
            {
                body.velocity = new Vector2(body.velocity.x * 1, body.velocity.y);
            }
            else
            {
                // On the ground, actions slow to 86% of their speed each fixed step, except the
                // dash. The dash holds dashSpd and drains runCost each step.
                if (animator.GetSheet() != s_dash)
                {
                    body.velocity = new Vector2(body.velocity.x * 0.86f, body.velocity.y);
                }
                else
                {
                    life.SpendEnergy(runCost);
                    body.velocity = new Vector2(dashSpd * transform.localScale.x, body.velocity.y);
                }

                // Pressing jump within 0.2 s while the parry plays cancels it into a jump at 60%
                // force.
                if (animator.IsPlayingSheet(s_parry) && Time.time - jumpBuffer < .2f)
                {
                    acting = false;
                    Jump(jumpForce * 0.6f);
                }

                if (airAttacked && canAttack)
                {
                    animator.Play(s_land, 12, false);
                }
            }

            // A stored attack press chains the next move, except during guard. Setting setBuffer
            // spends the press by moving its stamp to -100.
            if (Time.time - timeAtLastAttackPressed < attackPressedBuffer && !animator.IsPlayingSheet(s_guard))
            {
                bool setBuffer = false;
                if (grounded && !hasJumped)
                {
                    // An attack during a dash goes straight to the third combo hit.
                    if (animator.GetSheet() == s_dash)
                    {
                        animator.Play(s_combo3, false);
                        life.SpendEnergy(attackCost);
                        setBuffer = true;
                    }

                    if (animator.GetSheet() == s_parry && animator.GetCurrentFrame() > 1)
                    {
                        // An attack after parry frame 1 starts combo[0] from frame 1, skipping its
                        // first frame.
                        animator.Play(combo[0], 1, combo[0].spriteList.Count - 1, atkSpeed, false, true);
                        canAttack = false;
                        setBuffer = true;
                    }

                    int comboIndex = System.Array.IndexOf(combo, animator.mySheet);
                    // The combo advances only once "CanAttack" has reopened canAttack, and the
                    // last index cannot advance. Example: with 3 sheets, index 0 goes to 1, index
                    // 1 goes to 2, and index 2 stops.
                    if (comboIndex != -1 && (canAttack) && life.energy >= attackCost / 2)
                    {
                        if (comboIndex != combo.Length - 1 && move_v.Equals(V_Input.Down) && canParry)
                        {
                            animator.Play(s_guard, false);
                        }
                        else if (comboIndex != combo.Length - 1)
                        {
                            animator.Play(combo[comboIndex + 1], atkSpeed, false);
                            canMove = false;
                            canAttack = false;
                            life.SpendEnergy(attackCost);
                        }
                        setBuffer = true;
                    }
                }
                else if (airAttacks > 0)
                {
                    // Air combo steps need airAttacks above 0, which HitConfirm restores after the
                    // first air attack connects.
                    if ((animator.IsPlayingSheet(s_air_combo1) && animator.GetCurrentFrame() > 1) && life.energy >= airAttackCost / 2)
                    {
                        animator.PlayTransition(s_air_combo2, atkSpeed, s_fall, 10, true, true);
                        life.SpendEnergy(airAttackCost);
                        setBuffer = true;
                        airAttacks--;
                    }

                    if ((animator.IsPlayingSheet(s_air_combo2) && animator.GetCurrentFrame() > 1) && life.energy >= airAttackCost / 2)
                    {
                        animator.PlayTransition(s_air_combo3, atkSpeed, s_fall, 10, true, true);
                        life.SpendEnergy(airAttackCost);
                        setBuffer = true;
                        airAttacks--;
                    }
                }

                if (setBuffer) timeAtLastAttackPressed = -100;
            }
            else
            {
                // With no stored press, once "CanMove" has reopened canMove, any down or
                // horizontal input cancels the combo.
                int comboIndex = System.Array.IndexOf(combo, animator.mySheet);
                if (comboIndex != -1 && canMove)
                {
                    if (move_v.Equals(V_Input.Down) || !move_h.Equals(H_Input.None))
                    {
                        acting = false;
                    }
                }
            }

            // The action ends when its animation stops, as long as an air attack is still
            // available.
            if (!animator.IsPlaying() && airAttacks > 0)
            {
                ExitActing();
            }

            // Touching a wall or a ledge ends the action so the wall and ledge handling in Move
            // takes over.
            if (IsOnWall() || ledge != null) ExitActing();

            // The dash ends when the direction is released or energy reaches 0.
            if (animator.GetSheet() == s_dash)
                if(move_h == H_Input.None || life.energy == 0) ExitActing();
        }
    }

    private void EnterActing()
    {
        // Resetting this stamp restarts the regeneration curve in FixedUpdate from its base rate.
        timeAtActing = Time.time;
        acting = true;
        canAttack = false;
        canMove = false;
    }

    private void ExitActing()
    {
        acting = false;
        canAttack = true;
        canMove = true;
    }

    public void GetGrabbed(float duration)
    {
        // The grab freezes the animator, takes control away and hides the sprite by setting alpha
        // to 0. FinishGrab must be called to restore control and visibility.
        animator.HitStop(duration);
        playerControl = false;
        Idle();
        spriteRenderer.color = new Color(1, 1, 1, 0f);
    }

    public void FinishGrab(float damage, Vector3 attackPos)
    {
        // Damage is truncated to an int and subtracted from health directly, then the Vector3
        // TakeDamage overload applies knockback.
        playerControl = true;
        spriteRenderer.color = new Color(1, 1, 1, 1);
        (transform.GetComponent<Life>()).health -= (int)damage;
        TakeDamage(attackPos);
    }

    public void PrepareForSequence(Interactable i)
    {
        myInteractable = i;
    }

    public bool IsPreparedForSequence()
    {
        // Dereferences myInteractable, so this may only be called while a sequence is pending.
        float _offset = myInteractable.GetCollider().offset.x * myInteractable.GetCollider().transform.lossyScale.x;

        if (Mathf.Abs(transform.position.x - (myInteractable.GetPosition().x + _offset)) < 0.05f) return true;

        return false;
    }

    public void updateButtons(V_Input v, bool prv, H_Input h, bool prh, bool jump_, bool attack, bool attackDown, bool roll_, H_Input dt)
    {
        // While control is off or the quick menu is open, the movement, attack and press inputs
        // are cleared.
        if (playerControl && !Engine.quickMenu.IsOpen())
        {
            move_v = v;
            move_h = h;
            attack_pressed = attackDown;
            roll = roll_;
            jump = jump_;
            pressed_h = prh;
            pressed_v = prv;

            // A new double-tap direction is latched only when more than 7 fixed frames have passed
            // since the last one, so FixedUpdate always gets the full window to resolve it.
            if (Engine.fixedFrameCount - dTFrame > 7)
            {
                dTInput = dt;
                if (dTInput != H_Input.None)
                {
                    dTFrame = Engine.fixedFrameCount;
                }
            }
        }
        else
        {
            move_v = V_Input.None;
            move_h = H_Input.None;
            attack_pressed = false;
            pressed_h = false;
            pressed_v = false;
        }
    }

    public void Step()
    {
        Engine.SFXSource1.PlayOneShot(step);
    }

    public void Chomp()
    {
        Engine.SFXSource1.PlayOneShot(chomp, .5f);
        Engine.SFXSource2.PlayOneShot(replenish, .5f);
    }

    public void Swing()
    {
        Engine.SFXSource1.PlayOneShot(swing, .5f);
    }

    public void ApplyFrameProperties(Retro.Properties props)
    {
        // Frame forces are authored facing right and mirrored when facing left. An axis that is
        // not flagged keeps the current velocity. Example: force (2,0) with only x flagged while
        // facing left gives (-2, current y), either set directly or added as a force.
        Vector3 _force = new Vector3(props.force.x, props.force.y);
        if (!facingRight)
        {
            _force.x = -_force.x;
        }
        if (props.x || props.y)
        {
            if (!props.x) _force.x = body.velocity.x;
            if (!props.y) _force.y = body.velocity.y;
            
            if(props.setAbsolute) body.velocity = _force;
            else body.AddForce(_force);
            
        }

        // Frame messages play sounds or reopen canAttack and canMove, and that reopening is what
        // lets CheckActing chain or cancel combos.
        if (props.message.Equals("Step"))
        {
            Step();
        }
        if (props.message.Equals("Swing"))
        {
            Swing();
        }
        if (props.message.Equals("Chomp"))
        {
            Chomp();
        }

        if (props.message.Equals("CanAttack"))
        {
            canAttack = true;
        }

        if (props.message.Equals("CanMove"))
        {
            canMove = true;
        }
    }

    public void SetItem(Sprite s) //call with argument being item sprite
    {
        itemRenderer.sprite = s;
    }

    public void SetItemVisibility(bool visibility) //call with false to hide item, true to show
    {
        itemRenderer.enabled = visibility;
    }

    /// <summary>
    /// Shows the item above the head. CheckItemGet then bobs it: 0.38 up to 0.15 s, 0.36 up to 0.5
    /// s, and 0.4 up to 0.75 s, after which the item is hidden.
    /// </summary>
    public void GetItem(Sprite s) //call with argument being item sprite
    {
        SetItem(s);
        SetItemVisibility(true);
        itemGetTime = Time.time;
        itemGet = true;
        itemRenderer.transform.localPosition = new Vector3(0, 0.36f);
    }

    private void CheckItemGet()
    {
        if(itemGet)
        {
            if (Time.time - itemGetTime > .75f)
            {
                SetItemVisibility(false);
                itemGet = false;
            }
            else if (Time.time - itemGetTime > .5f) itemRenderer.transform.localPosition = new Vector3(0, 0.4f);
            else if (Time.time - itemGetTime > .15f) itemRenderer.transform.localPosition = new Vector3(0, 0.36f);
            else if (Time.time - itemGetTime > .0f) itemRenderer.transform.localPosition = new Vector3(0, 0.38f);
            
        }
    }

    public void CheckConditionalDelegate()
    {
        // The delegates are polled each Update and need both members set. After firing once, both
        // are cleared.
        if (myQueuedCondition != null && myQueuedFunction != null)
        {
            if (myQueuedCondition())
            {
                myQueuedFunction();
                myQueuedFunction = null;
                myQueuedCondition = null;
            }
        }
    }

    public void SetConditionalDelegate(Engine.QueuedFunction f, Engine.QueuedCondition c)
    {
        myQueuedCondition = c;
        myQueuedFunction = f;
    }

    private void SpawnHedgehog()
    {
        // Spawns the enemy 1.5 ahead of the player and 0.5 up. When the player faces right, the
        // spawned object is sent FaceLeft.
        float _offset = 1.5f;
        if (!facingRight)
            _offset = -_offset;
        GameObject obj = Instantiate(spawnableEnemy, transform.position + new Vector3(_offset, 0.5f), transform.rotation);
        if (facingRight)
            obj.SendMessage("FaceLeft");
    }

    private void CheckEat()
    {
        if (animator.IsPlayingSheet(s_eat))
        {
            // During eat frames 1 to 5 the last used quick menu item is drawn at a per-frame
            // position near the mouth. Other frames hide it and reset its position to 0.36.
            if (animator.GetCurrentFrame() > 0 && animator.GetCurrentFrame() < 6)
            {
                SetItem(Engine.itemSpriteLookup[QuickMenu.lastUsed]);
                SetItemVisibility(true);
                if (animator.GetCurrentFrame() == 1) itemRenderer.transform.localPosition = new Vector3(0.12f, -0.097f);
                else if (animator.GetCurrentFrame() == 2) itemRenderer.transform.localPosition = new Vector3(0.10f, 0.093f);
                else if (animator.GetCurrentFrame() == 3) itemRenderer.transform.localPosition = new Vector3(0.06f, 0.14f);
                else if (animator.GetCurrentFrame() == 4) itemRenderer.transform.localPosition = new Vector3(0.04f, 0.15f);
                else if (animator.GetCurrentFrame() == 5) itemRenderer.transform.localPosition = new Vector3(0.03f, 0.15f);
            }
            else
            {
                itemRenderer.transform.localPosition = new Vector3(0f, 0.36f);
                SetItemVisibility(false);
            }

        }
    }

    public void Eat()
    {
        // Eating counts as acting, so it blocks movement and regeneration until CheckActing sees
        // the animation stop.
        EnterActing();
        animator.Play(s_eat, 12, false, true);
    }

    public void HitConfirm()
    {
        // A landed hit restores one air attack and spends any stored press.
        airAttacks = 1;
        timeAtLastAttackPressed = 0;
    }

    public void FaceRight()
    {
        GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
    }

    public void FaceLeft()
    {
        GetComponent<Transform>().localScale = new Vector3(-1, 1, 1);
    }

    public void FacePosition(Vector3 p)
    {
        if (p.x > transform.position.x)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }
    }

    public bool IsFacingRight()
    {
        return transform.localScale.x == 1 ? true : false;
    }

    public bool IsOnStairs()
    {
        return stairsCounter > 0 ? true : false;
    }

    public bool IsDropping()
    {
        // True within 0.25 s of a jump, or while hasJumped is set and down is held.
        if ((hasJumped && move_v.Equals(V_Input.Down)) || Time.time - jumpTime < 0.25f)
        {
            return true;
        }
        return false;
    }

    public bool IsJumping()
    {
        if (Time.time - jumpTime < 0.25f)
        {
            return true;
        }
        return false;
    }

    public Vector2 GetFeet()
    {
        // A point 0.25 below the pivot, just above the 0.26 top edge of the ground probes.
        return new Vector2(transform.position.x, transform.position.y - 0.25f);
    }

    public Interactable GetInteractable()
    {
        return myInteractable;
    }

    public V_Input GetVerticalMovement()
    {
        return move_v;
    }

    public H_Input GetHorizontalMovement()
    {
        return move_h;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Reacts only to the two listed pairs of this object's layer and the collider's layer.
        if ((transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) ||
        (transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13))
        {
            // A hit in the first two played guard frames with more than 5 energy becomes a parry
            // costing 10 energy. Otherwise the hit is passed to Life.GetHurt.
            if (animator.IsPlayingSheet(s_guard) && animator.GetPlayedFrames() < 2 && life.energy > 5)
            {
                animator.Play(s_parry, 10, false);
                life.SpendEnergy(10);
            }
            else
            {
                this.gameObject.GetComponent<Life>().GetHurt(col);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
    }
}
