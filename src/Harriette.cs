/*
 * Runs a three-phase boss as a per-frame state machine driven by health thresholds and the end of
 * each animation. Each Update recounts active minions, lets Look start a close-range slash, then
 * Act calls one Do method for the current state; most Do methods wait until the animator stops,
 * set objectiveComplete, and on the next frame call SetState to move on. SetState restarts the
 * state timer, clears the completion flag and starts the matching animation, while TakeDamage
 * picks a hurt, spin or juggle reaction from hit counters and recomputes the phase. Phase effects
 * start when she gets up from a stun, and later phases deploy and recall bookcases one per tenth
 * of a second through a shared stack.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Harriette : MonoBehaviour {
	
	/// <summary>
	/// Boss phase, chosen by CalculatePhase from the share of health left: One at 66% or more, Two
	/// from 33% up to 66%, Three below 33%.
	/// </summary>
	private enum HarriPhase {
        One, Two, Three
    }
	/// <summary>
	/// Behaviour states; Act runs the matching Do method each frame.
	/// </summary>
	private enum HarriState {
        Idle, Laugh, Cast, Run, Slash, Hurt, Spin, Juggled, Stunned, Teleport, Throw, Stomp, DeployAll
    }

    private Transform armin;
    private Rigidbody2D body;
    

    private HarriPhase myPhase;
    /// <summary>
    /// Derived from the sprite's scale every frame: a positive x scale means facing left, because
    /// FaceLeft sets x to 1 and FaceRight sets it to -1.
    /// </summary>
    private bool facingRight;
    private Vector2 targetPosition;
    private Vector2 runStartPosition;
    /// <summary>
    /// Cleared when a slash starts and set by HitConfirm.
    /// </summary>
    private bool hitConfirm;

    /// <summary>
    /// Run and teleport destinations: Run picks the end across from her own x, Teleport the end
    /// across from the player's x.
    /// </summary>
    private float stageLeft = -1.5f;
    private float stageRight = 1.5f;

    public AudioClip hurt;

    public LayerMask whatIsGround;
    private bool grounded;

    /// <summary>
    /// juggled and broken persist across hits and are cleared only on entering Stunned; together
    /// they pick Spin, Juggled or Hurt in TakeDamage. combo counts hits since the last entry into
    /// Idle.
    /// </summary>
    private bool juggled;
    private bool broken;
    private int combo;

    //An incentive to let him finish
    private int successiveNonCombo;

    /// <summary>
    /// Set by SetPhase when the phase actually changes and cleared only in StartPhaseTwo and
    /// StartPhaseThree; while set, every hit breaks her.
    /// </summary>
    private bool phaseChange;

    /// <summary>
    /// Active minions (book, dhust, dhust2) counted in Look; prevEnemiesInPlay holds last frame's
    /// count so Idle can react on the frame the count drops to zero.
    /// </summary>
    private int enemiesInPlay;
    private int prevEnemiesInPlay;

    private HarriState myState;
    private Life myLife;

    private TelnorixAnimator reader;

    /// <summary>
    /// Two-step completion flag shared by the Do methods: one frame sets it when the animation
    /// ends, the next frame changes state; SetState clears it.
    /// </summary>
    private bool objectiveComplete;

    //Idle variables
    private float stateTime;
    /// <summary>
    /// Entering Idle sets both dirty timestamps to the same time, so only the time added by DoIdle
    /// counts toward a run.
    /// </summary>
    private float dirtyTime;

    //Variables for setting dirtytime with armin onscreen or not
    private float dirtySetTime;

    //prevent the player from abusing the run mechanic
    private bool opportunity;

    //Idle
    public Retro.Sheet s_idle;
    public Retro.Sheet s_run;
    public Retro.Sheet s_skid;
    public Retro.Sheet s_write;
    public Retro.Sheet s_slash;
    public Retro.Sheet s_laugh;
    public Retro.Sheet s_cast;
    public Retro.Sheet s_hurt;
    public Retro.Sheet s_break;
    public Retro.Sheet s_spin;
    public Retro.Sheet s_fall_up;
    public Retro.Sheet s_fall_down;
    public Retro.Sheet s_stun;
    public Retro.Sheet s_disappear;
    public Retro.Sheet s_reappear;
    public Retro.Sheet s_phase2Transition;
    public Retro.Sheet s_float;
    public Retro.Sheet s_drift;
    public Retro.Sheet s_throwQuill;
    public Retro.Sheet s_stomp;
    public Retro.Sheet s_dropBookcase;
    public GameObject dhust;
    public GameObject dhust2;
    public GameObject book;
    public GameObject cloud;
    public GameObject dustFall;
    public GameObject dustFall2;
    public GameObject quill;

    /// <summary>
    /// The bookcase deployed on its own: bookcases[3] at start and in phase two, otherwise the one
    /// SetupCases holds back from the stack.
    /// </summary>
    private Bookcase bookcase;

    public EventSequence SuperMovePortraitR;
    public EventSequence SuperMovePortraitL;
    public EventSequence throwBook;

    // A custom sequence of bookcases and orders depending on how many 
    // times we've called DeployAll()
    public List<Bookcase> bookcases;
    /// <summary>
    /// Shared by DeployAll and Recall: SetupCases or LineUpCases refills it, and one case is popped
    /// each time the tenths digit of Time.time matches the number already popped.
    /// </summary>
    public Stack<Bookcase> caseStack;
    private List<int>
        orderOne, 
        orderTwo, 
        orderThree, 
        orderFour,
        orderFive;
    /// <summary>
    /// Five fixed permutations of the indices 0 to 6, so bookcases needs at least seven entries;
    /// each DeployAll takes the next one in rotation.
    /// </summary>
    private List<List<int>> orders;
    /// <summary>
    /// Rotation counter seeded randomly, so the first DeployAll starts from a random order.
    /// </summary>
    private int currentOrder;
    private List<string> bookInsults;

    /// <summary>
    /// hasPlayedSuperMovePortrait limits the portrait sequence to the first Throw. hasCastBook is
    /// set by SetupBook and cleared by TryRecall, gating phase-three casting and deploying.
    /// recalling marks a recall in progress, and defeated makes the death routine start once.
    /// </summary>
    bool hasPlayedSuperMovePortrait;
    bool hasCastBook;
    bool lastHitWasArrow;
    bool recalling;
    bool defeated;

    public AudioClip die;
    public HarrietteHealth healthBar;

    void Start () {
        
        body = GetComponent<Rigidbody2D>();
        armin = Engine.player.transform;
        reader = GetComponent<TelnorixAnimator>();
        myLife = GetComponent<Life>();

        targetPosition = new Vector2(-1.7f, 0);

        facingRight = transform.localScale.x > 0 ? false : true;

        // myState still holds the enum default Idle, so this change is accepted and the cast
        // animation opens the fight.
        SetState(HarriState.Cast);

        orderOne = new List<int>();
        orderOne.Add(1);
        orderOne.Add(2);
        orderOne.Add(3);
        orderOne.Add(4);
        orderOne.Add(5);
        orderOne.Add(6);
        orderOne.Add(0);

        orderTwo = new List<int>();
        orderTwo.Add(5);
        orderTwo.Add(4);
        orderTwo.Add(3);
        orderTwo.Add(2);
        orderTwo.Add(1);
        orderTwo.Add(0);
        orderTwo.Add(6);

        orderThree = new List<int>();
        orderThree.Add(6);
        orderThree.Add(0);
        orderThree.Add(5);
        orderThree.Add(1);
        orderThree.Add(4);
        orderThree.Add(2);
        orderThree.Add(3);

        orderFour = new List<int>();
        orderFour.Add(1);
        orderFour.Add(0);
        orderFour.Add(2);
        orderFour.Add(3);
        orderFour.Add(6);
        orderFour.Add(5);
        orderFour.Add(4);

        orderFive = new List<int>();
        orderFive.Add(6);
        orderFive.Add(4);
        orderFive.Add(5);
        orderFive.Add(1);
        orderFive.Add(0);
        orderFive.Add(3);
        orderFive.Add(2);
        
        orders = new List<List<int>>();
        orders.Add(orderOne);
        orders.Add(orderTwo);
        orders.Add(orderThree);
        orders.Add(orderFour);
        orders.Add(orderFive);

        // Random.Range with int arguments excludes the maximum, giving 0 to 99; SetupCases
        // increments before use, so a seed of 42 makes the first DeployAll use orders[43 % 5],
        // which is orderFour.
        currentOrder = UnityEngine.Random.Range(0, 100);

        bookcase = bookcases[3];

        // One line is picked at random for the book-throw sequence each time a book is spawned.
        bookInsults = new List<string>();
        bookInsults.Add("'Liberal Arts: For Dummies'! I could have told you that...");
        bookInsults.Add("'Underwater Basket Weaving'???");
        bookInsults.Add("'Sonnets for Hedgehogs III: Sonnets and Chuckles'");
        bookInsults.Add("'A Hitchhiker's Guide to Lordran'!");
        bookInsults.Add("Like anyone's going to read 'The 315 Royal Census.'");
        bookInsults.Add("'Athenaeum Security Protocol'! Oh shoot I needed that one...");
        bookInsults.Add("Oh, sure. We're all interested in 'How to Kill a Mockingbird'?");
        bookInsults.Add("'What to Expect When You're a Spectre'. Who's writing these?!");
        bookInsults.Add("What even is a 'Super Nintendo Setup Manual'???");
        bookInsults.Add("'The Elder Scrolls'. Useless");
        bookInsults.Add("'Sandals: A History'. Booooo.");
        bookInsults.Add("'The Tale of Hairy Porter'. Fascinating.");
        bookInsults.Add("'Caring for Your Pet Rock', what a page-turner.");
        bookInsults.Add("'There and Back Again'. Literally nobody has read this.");
        bookInsults.Add("'Beginners Literacy'. Why is this one 600 pages long?");
        bookInsults.Add("'This one's just called 'The Plum Bus'.");
    }

    // Update is called once per frame
    void Update () {
        // Cached once per frame; TakeDamage and Teleport read this value rather than probing
        // again.
        grounded = IsGrounded();

        // defeated guards the check so the death coroutine starts only once, even though health
        // stays at or below zero on later frames.
        if (myLife.health <= 0 && !defeated) {
            defeated = true;
            StartCoroutine(Die());
        }

        // Order matters: Look counts minions before Act reads them, the facing flag is refreshed
        // after Act may have flipped the sprite, and prevEnemiesInPlay is saved last so the next
        // frame compares against this frame's count.
        Look();
        Act();
        facingRight = transform.localScale.x > 0 ? false : true;

        prevEnemiesInPlay = enemiesInPlay;

        // Advances a pending bookcase recall by at most one case per frame, whatever the current
        // state.
        Recall();
    }
    #region BaseMethods

    void FixedUpdate() {
        if (myState.Equals(HarriState.Idle) && myPhase.Equals(HarriPhase.Three)) {
        }
    }

    private float GetDistanceToArmin() {
        return Vector2.Distance(transform.position, armin.position);
    }

    /// <summary>
    /// Also, in phase one only, turns Idle into a Slash when the player is closer than 0.96 units.
    /// </summary>
    void Look() {
        enemiesInPlay = 0;
        if (book.activeSelf) enemiesInPlay++;
        if (dhust.activeSelf) enemiesInPlay++;
        if (dhust2.activeSelf) enemiesInPlay++;

        if (myState.Equals(HarriState.Idle) && myPhase.Equals(HarriPhase.One)) {
            if (GetDistanceToArmin() < 0.96f) {
                opportunity = true;
                SetState(HarriState.Slash);
            }
        }
    }
    /// <summary>
    /// A handler that calls SetState changes myState at once, but the new state's handler first
    /// runs on the next frame.
    /// </summary>
    void Act() {

        if (myState.Equals(HarriState.Idle)) {
            DoIdle();
        }
        else if (myState.Equals(HarriState.Laugh)) {
            DoLaugh();
        }
        else if (myState.Equals(HarriState.Cast)) {
            DoCast();
        }
        else if (myState.Equals(HarriState.Run)) {
            DoRun();
        }
        else if (myState.Equals(HarriState.Slash)) {
            DoSlash();
        }
        else if (myState.Equals(HarriState.Hurt)) {
            DoHurt();
        }
        else if (myState.Equals(HarriState.Spin)) {
            DoSpin();
        }
        else if (myState.Equals(HarriState.Stunned)) {
            DoStunned();
        }
        else if (myState.Equals(HarriState.Teleport)) {
            DoTeleport();
        }
        else if (myState.Equals(HarriState.Throw)) {
            DoThrow();
        }
        else if (myState.Equals(HarriState.Stomp)) {
            DoStomp();
        }
        else if (myState.Equals(HarriState.DeployAll)) {
            DoDeployAll();
        }
        else if (myState.Equals(HarriState.Juggled)) {
            DoJuggled();
        }
    }

    /// <summary>
    /// Ignores a request for the state already active unless overRide is true; TakeDamage forces it
    /// so repeated hits restart Hurt, Spin or Juggled. Every accepted change restarts the state
    /// timer and clears objectiveComplete before the state's entry work.
    /// </summary>
    private void SetState(HarriState state, bool overRide) {

        if (!myState.Equals(state) || overRide) {
            objectiveComplete = false;
            stateTime = Time.time;
            myState = state;

            // Entering Idle stops movement and resets the dirty-time clock, the run opportunity
            // and the combo, so after a fresh Idle it takes three new hits to reach combo 3.
            if (state.Equals(HarriState.Idle)) {
                body.velocity = Vector2.zero;
                dirtyTime = Time.time;
                dirtySetTime = Time.time;
                opportunity = false;
                combo = 0;
            }
            else if (state.Equals(HarriState.Laugh)) {
                reader.Play(s_laugh, false);
            }
            else if (state.Equals(HarriState.Cast)) {
                reader.Play(s_cast, 13f, false);
            }
            else if (state.Equals(HarriState.Slash)) {
                hitConfirm = false;
                reader.Play(s_slash, 14f, false);
            }
            else if (state.Equals(HarriState.Run)) {
                // From x = 0.4 the target is stageLeft (-1.5) and she faces left; at x = 0 or less
                // the target is stageRight.
                float target = transform.position.x > 0 ? stageLeft : stageRight;

                if (target < transform.position.x) {
                    FaceLeft();
                } else {
                    FaceRight();
                }

                targetPosition = new Vector2(target, transform.position.y);
                runStartPosition = transform.position;
                reader.Play(s_run, 16f, true);
            }
            else if (state.Equals(HarriState.Hurt)) {
                reader.Play(s_hurt, 10f, false, true);
            }
            else if (state.Equals(HarriState.Juggled)) {
                // Gravity is switched on for the launch; phases two and three set it back to zero
                // when they start.
                body.gravityScale = 1.2f;
                reader.Play(s_fall_up, 10f, false, true);
            }
            else if (state.Equals(HarriState.Stunned)) {
                // Stunned ends a broken or juggled sequence, so both flags are reset here.
                juggled = false;
                broken = false;
                reader.Play(s_stun, false);
            }
            else if (state.Equals(HarriState.Teleport)) {
                reader.Play(s_disappear, 12f, false);
            }
            else if (state.Equals(HarriState.Throw)) {
                // Only the first Throw shows a portrait; the quill animation is started later by
                // DoThrow.
                if(!hasPlayedSuperMovePortrait) {
                    if (facingRight) {
                        Engine.PlaySequence(SuperMovePortraitL);
                    } else {
                        Engine.PlaySequence(SuperMovePortraitR);
                    }
                    hasPlayedSuperMovePortrait = true;
                }
            }
            else if (state.Equals(HarriState.Stomp)) {
                reader.Play(s_stomp, 12f, false);
            }
            else if (state.Equals(HarriState.DeployAll)) {
                // SetupCases fills caseStack here, before DoDeployAll starts popping from it.
                reader.Play(s_dropBookcase, false);
                SetupCases();
            }
            else if (state.Equals(HarriState.Spin)) {
                reader.PlayTransition(s_break, 8f, s_spin, 16f, false, true);
            }
        }
    }

    private void SetState(HarriState state) {
        SetState(state, false);
    }

    /// <summary>
    /// Only records a change; the phase's effects wait until Getup calls StartPhaseTwo or
    /// StartPhaseThree after a stun.
    /// </summary>
    private void SetPhase(HarriPhase phase) {
        if (!myPhase.Equals(phase)) {
            phaseChange = true;

            if (phase.Equals(HarriPhase.One)) {
                myPhase = HarriPhase.One;
            } else if (phase.Equals(HarriPhase.Two)) {
                myPhase = HarriPhase.Two;
            } else if (phase.Equals(HarriPhase.Three)) {
                myPhase = HarriPhase.Three;
            }
        }
    }

    #endregion BaseMethods

    #region StateMethods
    /// <summary>
    /// Several checks below can each call SetState in one call; SetState applies immediately, so
    /// the last accepted one wins.
    /// </summary>
    void DoIdle() {

        FaceArmin();

        if (myPhase.Equals(HarriPhase.One)) {
            body.velocity = Vector2.zero;
            reader.Play(s_idle, 8f, true);

            // Dirty time advances only while the player faces right with her on the left half, or
            // faces left with her on the right half.
            if ((Engine.player.GetComponent<ArminBehaviour>().IsFacingRight() && transform.position.x < 0) ||
                (!Engine.player.GetComponent<ArminBehaviour>().IsFacingRight() && transform.position.x > 0)) {
                dirtyTime += Time.deltaTime;
            }

            // This is the whole seconds of accumulated dirty time. A run starts at 3, 6, 9 and so
            // on. Entering Idle resets both timestamps, so dirtySeconds returns to 0.
            int dirtySeconds = (int)(dirtyTime - dirtySetTime);
            if (dirtySeconds % 3 == 0 && dirtySeconds != 0) {
                targetPosition = armin.position;
                opportunity = true;
                SetState(HarriState.Run);
            }

            // After four seconds in Idle she casts; Cast returns to Idle, which restarts this
            // timer.
            if (Time.time - stateTime > 4) {
                SetState(HarriState.Cast);
            }

            // Fires only on the frame the last minion disappears, because prevEnemiesInPlay still
            // holds the previous frame's count.
            if(enemiesInPlay == 0 && prevEnemiesInPlay != 0) {
                SetState(HarriState.Stomp);
            }

        } else if (myPhase.Equals(HarriPhase.Two)) {
            reader.Play(s_float, 8f, true);

            if (enemiesInPlay == 0 && prevEnemiesInPlay != 0) {
                SetState(HarriState.Throw);
            }

            if (Time.time - stateTime > 4) {
                SetState(HarriState.Cast);
            }

        } else if (myPhase.Equals(HarriPhase.Three)) {
            reader.Play(s_float, 8f, true);

            // Uses whole seconds since entering Idle: from 2.0 to 2.99 seconds she casts if no
            // book is out, and the return to Idle restarts the count.
            if (((int)(Time.time - stateTime)) % 4 == 2 && !hasCastBook) {
                SetState(HarriState.Cast);
            }

            // One second into Idle, once a book has been cast, with no recall running and fewer
            // than six cases deployed, she deploys the bookcase row.
            if (((int)(Time.time - stateTime)) == 1 && hasCastBook
                && !recalling && CasesDeployed() < 6) {
                SetState(HarriState.DeployAll);
            }

            if (GetDistanceToArmin() < 0.64f) {
                SetState(HarriState.Slash);
            }
        }

    }

    /// <summary>
    /// Moves toward targetPosition each frame while the run sheet plays; arrival flips her and
    /// starts the skid, and when the non-looping skid stops the run is complete.
    /// </summary>
    void DoRun() {
        if (!objectiveComplete) {

            if (reader.IsPlaying()) {
                if (reader.IsPlayingSheet(s_run)) {
                    reader.Play(s_run, 169F, true);

                    transform.position = new Vector3(Helpers.Step(transform.position.x, targetPosition.x, 0.05f, 1), transform.position.y);

                    // Only runs started by Idle's dirty-time trigger can turn into a slash;
                    // DoSlash clears opportunity, so the run that follows a slash cannot start
                    // another.
                    if (opportunity && GetDistanceToArmin() < 0.32f) {
                        SetState(HarriState.Slash);
                    }
                    // When x equals the target, the sprite flips and the skid sheet replaces the
                    // run sheet, so this branch is not entered on later frames.
                    if (transform.position.x == targetPosition.x) {
                        Flip();
                        reader.Play(s_skid, 6F, false);
                    }
                }

            } else {
                objectiveComplete = true;
            }
        } else {
            // After a run she casts if dhust or the book is inactive, otherwise she laughs.
            if (!dhust.activeSelf) {
                SetState(HarriState.Cast);
            } else if (!book.activeSelf) {
                SetState(HarriState.Cast);
            } else {
                SetState(HarriState.Laugh);
            }

        }
    }

    /// <summary>
    /// Ends once the slash sheet has stopped; if the animator shows s_write instead, the slash
    /// sheet is started first. A finished slash resets successiveNonCombo and sends her running.
    /// </summary>
    void DoSlash() {
        opportunity = false;
        if (!objectiveComplete) {

            if (!reader.IsPlaying()) {
                if (reader.GetSheet() == s_write) {
                    reader.Play(s_slash, false);
                } else if (reader.GetSheet() == s_slash) {
                    objectiveComplete = true;
                }
            }

        } else {
            successiveNonCombo = 0;
            SetState(HarriState.Run);
        }
    }

    /// <summary>
    /// Completes only when the cast sheet itself has stopped, so a stopped sheet left over from
    /// another state does not end it early.
    /// </summary>
    void DoCast() {
        if (!objectiveComplete) {
            if (!reader.IsPlaying() && reader.GetSheet() == s_cast) {
                objectiveComplete = true;
            }

        } else {
            SetState(HarriState.Idle);
        }
    }

    void DoLaugh() {
        if (!objectiveComplete) {
            if (!reader.IsPlaying()) {
                objectiveComplete = true;
            }

        } else {
            SetState(HarriState.Idle);
        }
    }

    void DoHurt() {
        if (!objectiveComplete) {
            if (!reader.IsPlaying()) {
                objectiveComplete = true;
            }

        } else {
            SetState(HarriState.Idle);
        }
    }

    void DoSpin() {
        if (!objectiveComplete) {
            if (!reader.IsPlaying()) {
                objectiveComplete = true;
            }

        } else {
            SetState(HarriState.Stunned);
        }
    }

    /// <summary>
    /// Chooses the rising or falling sheet from the sign of vertical velocity. By operator
    /// precedence it ends when she is grounded with the falling sheet playing and unpaused, or
    /// whenever the hurt sheet is playing; she then becomes Stunned.
    /// </summary>
    void DoJuggled() {
        
        if (!objectiveComplete) {

            // With gravity at zero none of these checks run and the state holds.
            if (body.gravityScale != 0) {
                if (body.velocity.y >= 0) {
                    reader.Play(s_fall_up, false);

                } else {
                    reader.Play(s_fall_down, false);

                    if (IsGrounded() && reader.IsPlayingSheet(s_fall_down) && !reader.paused && reader.GetSheet() == s_fall_down ||
                        (reader.GetSheet() == s_hurt && reader.IsPlaying())) {
                        objectiveComplete = true;
                    }
                }

            }
        } else {
            SetState(HarriState.Stunned);
        }
    }

    void DoStunned() {
        if (!objectiveComplete) {

            if (!reader.IsPlaying()) {
                objectiveComplete = true;
            }

        } else {
            Getup();
        }
    }

    void DoTeleport() {
        if (!objectiveComplete) {
            if (!reader.IsPlaying()) {
                objectiveComplete = true;
            }
        } else {
            SetState(HarriState.Idle);
        }
    }

    /// <summary>
    /// Waits 0.8 seconds after entering Throw, then starts the quill sheet once; the state
    /// completes when that sheet stops.
    /// </summary>
    void DoThrow() {
        if (!objectiveComplete) {
            if(Time.time - stateTime > 0.8F) {
                if (reader.GetSheet() != s_throwQuill) {
                    reader.Play(s_throwQuill, 18f, false);
                } else if (!reader.IsPlaying()) {

                    objectiveComplete = true;
                }
            }
        } else {
            SetState(HarriState.Idle);
        }
    }

    void DoStomp() {
        if (!objectiveComplete) {
            if (!reader.IsPlaying()) {
                objectiveComplete = true;
            }
        } else {
            SetState(HarriState.Idle);
        }
    }

    /// <summary>
    /// Pops one case when the tenths digit of Time.time equals the number already deployed from
    /// this batch. With seven cases the stack holds six, so the first pop needs digit 1, the next
    /// digit 2 and so on, about 0.1 seconds apart.
    /// </summary>
    void DoDeployAll() {
        if (!objectiveComplete) {
            if (caseStack.Count > 0) {
                if (bookcases.Count - caseStack.Count == (int)((Time.time * 10) % 10)) {
                    Bookcase d = caseStack.Pop();
                    d.Deploy();
                }
            } else {
                objectiveComplete = true;
            }
        } else {
            // After the stack empties she waits for the drop animation, then schedules the
            // held-back case and returns to Idle.
            if (!reader.IsPlaying()) {
                StartCoroutine(DeployOneMore());
                SetState(HarriState.Idle);
            }
        }
    }

    /// <summary>
    /// Rebuilds caseStack so Recall pops cases from index 0 upward; the guard keeps a running
    /// recall from being restarted, and clearing hasCastBook lets phase three cast again.
    /// </summary>
    public void TryRecall() {
        if(!recalling) {
            LineUpCases();
            recalling = true;
            hasCastBook = false;
        }
    }

    /// <summary>
    /// Same tenths-digit pacing as deploying, but the count starts at zero: case 0 goes when the
    /// digit is 0, case 1 at digit 1, and so on.
    /// </summary>
    void Recall() {
        if(recalling) {
            if (caseStack.Count > 0) {
                if(bookcases.Count - caseStack.Count == (int) ((Time.time * 10) % 10)) {
                    Bookcase r = caseStack.Pop();
                    r.Recall();
                }
            } else {
                recalling = false;
            }
        }
    }

    /// <summary>
    /// Reacts to one hit. The phase is recomputed unless the hit was flagged by Falconed. A parry
    /// or a third combo hit breaks her into Spin; combo above five, or a break during a phase
    /// change, sets juggled, which launches her if already broken and otherwise spins her when
    /// grounded; an unbroken, unjuggled hit plays Hurt.
    /// </summary>
    void TakeDamage(BoxCollider2D col) {
        
        healthBar.TakeDamage();

        if (myPhase.Equals(HarriPhase.Two)) {
            TryRecall();
        }

        if(!lastHitWasArrow) {
            CalculatePhase();
        }
        lastHitWasArrow = false;

        combo++;
        successiveNonCombo++;

        if (col.transform.position.x > transform.position.x) {
            FaceRight();
        } else {
            FaceLeft();
        }


        // A parry always breaks her; in phase one it counts as a full combo, in later phases it
        // also juggles.
        if (col.transform.name.Equals("Parry")) {
            successiveNonCombo = 0;
            broken = true;

            if(myPhase == HarriPhase.One) {
                combo = 3;
            }
            else {
                juggled = true;
            }
        }

        // After six hits with no break or finished slash in between, this hit counts as a third
        // combo hit.
        if (successiveNonCombo >= 6) {
            combo = 3;
        }
        if(combo == 3 || phaseChange) {
            successiveNonCombo = 0;
            broken = true;
        }

        if(phaseChange && combo == 3 || combo > 5) {
            juggled = true;
        }

        // side is 1 when the attacker is to her right and -1 when to her left; the launch uses
        // -side, so a hit from the right gives velocity (-2, 2.8).
        int side = 1;

        if (col.transform.position.x > transform.position.x) {
            FaceRight();
        } else {
            FaceLeft();
            side = -1;
        }


        if(juggled) {
            // An unbroken juggle on the ground spins her and marks her broken; an unbroken juggle
            // in the air leaves the state unchanged.
            if(!broken && grounded) { 
                broken = true;
                SetState(HarriState.Spin, true);
            } else {
                if(broken) {
                    body.velocity = new Vector2(1 * 2 * -side, 2.8f);
                    SetState(HarriState.Juggled, true);
                }
            }
        } else {
            if (broken) {
                SetState(HarriState.Spin, true);
            } else {
                SetState(HarriState.Hurt, true);
            }
        }

    }

    /// <summary>
    /// Example with maxHealth 300: 198 or more is One (0.66 × 300 = 198), 99 up to just below 198
    /// is Two, below 99 is Three.
    /// </summary>
    private void CalculatePhase() {
        if(myLife.health >= (myLife.maxHealth * 0.66f)) {
            SetPhase(HarriPhase.One);
        } else if(myLife.health < (myLife.maxHealth * 0.66f) && myLife.health >= (myLife.maxHealth * 0.33f)) {
            SetPhase(HarriPhase.Two);
        } else if(myLife.health < (myLife.maxHealth * 0.33f)) {
            SetPhase(HarriPhase.Three);
        }
    }

    /// <summary>
    /// Teleports first if the player is within 2.4 units, then switches off gravity, lifts her and
    /// the object named Arena, clears the pending phase change and deploys bookcases[3].
    /// </summary>
    void StartPhaseTwo() {
        if(GetDistanceToArmin() < 2.4f) {
            Teleport();
        }

        body.gravityScale = 0;
        transform.position = new Vector3(transform.position.x, 1.75f);
        GameObject.Find("Arena").transform.position = new Vector3(0, 0.66f);
        phaseChange = false;
        objectiveComplete = true;
        bookcase = bookcases[3];
        DeployOne();
        SetState(HarriState.Idle);
    }

    /// <summary>
    /// Same lift as phase two at greater heights, without deploying a bookcase.
    /// </summary>
    void StartPhaseThree() {
        if (GetDistanceToArmin() < 2.4f) {
            Teleport();
        }

        body.gravityScale = 0;
        transform.position = new Vector3(transform.position.x, 1.92f);
        GameObject.Find("Arena").transform.position = new Vector3(0, 0.8f);
        phaseChange = false;
        objectiveComplete = true;
        SetState(HarriState.Idle);
    }

    /// <summary>
    /// Runs when a stun ends. Phase one teleports when the player is within 2 units. In phase two
    /// the current bookcase is recalled; a pending phase change starts phase two, otherwise the
    /// phase goes back to One, and the next hit that recalculates sets Two again and flags a
    /// change.
    /// </summary>
    void Getup() {
        if (myPhase.Equals(HarriPhase.One)) {

            if (GetDistanceToArmin() < 2) {
                SetState(HarriState.Teleport);
            } else {
                SetState(HarriState.Idle);
            }

        } else if (myPhase.Equals(HarriPhase.Two)) {
            bookcase.Recall();
            SetState(HarriState.Idle);
            if (!phaseChange) {
                SetPhase(HarriPhase.One);
            } else {
                StartPhaseTwo();
            }

        } else if (myPhase.Equals(HarriPhase.Three)) {
            StartPhaseThree();
        }
    }

    /// <summary>
    /// Probes a thin box 0.18 wide, 0.25 to 0.32 below her origin. Her own collider and her child
    /// colliders are skipped; a parentless collider counts at once, while one under another parent
    /// counts only when she is not rising.
    /// </summary>
    public bool IsGrounded() {
        Vector2
            blTarget = new Vector2(transform.position.x - 0.09f, transform.position.y - 0.25f),
            trTarget = new Vector2(transform.position.x + 0.09f, transform.position.y - 0.32f);

        Collider2D[] hits = Physics2D.OverlapAreaAll(blTarget, trTarget, whatIsGround);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].gameObject != gameObject) {
                if (hits[i].transform.parent != null) {
                    if (hits[i].transform.parent.gameObject != gameObject) {
                        if (body.velocity.y <= 0) {
                            return true;
                        }
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region CustomMethods
    /// <summary>
    /// Phase one brings out at most one dhust per cast; phase two adds dhust2 only when dhust and
    /// the book are both out, then any missing dhust or book; phase three spawns only the book.
    /// </summary>
    void CastMob() {

        if (myPhase.Equals(HarriPhase.One)) {
            if (!dhust.activeSelf) {
                SetupDhust(dhust);
            } else {
                if (!dhust2.activeSelf) {
                    SetupDhust(dhust2);
                }
            }
        } else if (myPhase.Equals(HarriPhase.Two)) {
            if (dhust.activeSelf && book.activeSelf && !dhust2.activeSelf) {
                SetupDhust(dhust2);
            }
            if (!dhust.activeSelf) {
                SetupDhust(dhust);
            }
            
            if(!book.activeSelf) {
                SetupBook(book);
            } 
            
        } else {
            if (!book.activeSelf) {
                SetupBook(book);
            }
        }
    }

    /// <summary>
    /// Spawns at stage centre and faces the player with the same scale rule as FaceRight and
    /// FaceLeft.
    /// </summary>
    void SetupDhust(GameObject d) {
        d.SetActive(true);
        d.transform.position = new Vector3(0, 0.28f);
        d.GetComponent<Dhust>().SetState(Dhust.DhustState.Spawn);
        if (armin.position.x > d.transform.position.x) {
            d.transform.localScale = new Vector3(-1, 1);
        } else {
            d.transform.localScale = new Vector3(1, 1);
        }
    }

    /// <summary>
    /// The book enters from a random side, x = -2.4 or 2.4; its Start is called directly before
    /// forcing the cast state. hasCastBook feeds the phase-three Idle checks.
    /// </summary>
    void SetupBook(GameObject b) {
        throwBook.events[0].dialogue = bookInsults[UnityEngine.Random.Range(0, bookInsults.Count)];
        b.SetActive(true);
        float source = UnityEngine.Random.Range(-1f, 1f) > 0 ? -2.4f : 2.4f;
        b.transform.position = new Vector3(source, 1);
        b.GetComponent<Bookmoth>().Start();
        b.GetComponent<Bookmoth>().SetState(Bookmoth.MothState.Cast, true);
        if (armin.position.x > b.transform.position.x) {
            b.transform.localScale = new Vector3(-1, 1);
        } else {
            b.transform.localScale = new Vector3(1, 1);
        }
        hasCastBook = true;
    }

    /// <summary>
    /// Leaves a dust cloud at the old spot and moves to the end away from the player: a player at x
    /// = 0.5 sends her to stageLeft (-1.5). A bookcase in the foreground is recalled.
    /// </summary>
    void Teleport() {
        cloud.SetActive(true);
        cloud.GetComponent<DustCloud>().Explode(transform.position, grounded);
        float target = armin.position.x > 0 ? stageLeft : stageRight;
        transform.position = new Vector3(target, transform.position.y);
        FaceArmin();
        if (bookcase.myState.Equals(Bookcase.BookcaseState.Foreground)) {
            TryRecall();
        }
    }

    public void DustFall() {
        dustFall.SetActive(true);
        dustFall2.SetActive(true);
        dustFall.GetComponent<DustFall>().Fall();
        dustFall2.GetComponent<DustFall>().Fall();
    }

    /// <summary>
    /// Applies a fixed hit of 150 damage and 2 hitstop through Life. lastHitWasArrow is read and
    /// cleared by the next TakeDamage, which then skips the phase recalculation.
    /// </summary>
    public void Falconed(Collider2D col) {
        lastHitWasArrow = true;

        List<Retro.BoxProperty> damageProps = new List<Retro.BoxProperty>();

        Retro.BoxProperty damage = new Retro.BoxProperty("damage", Retro.PDataType.Float);
        Retro.BoxProperty hitstop = new Retro.BoxProperty("hitstop", Retro.PDataType.Float);

        damage.floatVal = 150f;
        hitstop.floatVal = 2f;

        damageProps.Add(damage);
        damageProps.Add(hitstop);

        gameObject.GetComponent<Life>().GetHurt(col, damageProps);
    }

    private void DeployOne() {
        bookcase.Deploy();

    }

    void ThrowQuill() {
        quill.SetActive(true);
        quill.GetComponent<HarrietteQuill>().Throw(facingRight);
    }

    /// <summary>
    /// Advances the rotation and holds back the case listed last as the single bookcase; the rest
    /// are pushed, so they pop in reverse. With orderOne and seven cases, bookcases[0] is held back
    /// and cases pop 6, 5, 4, 3, 2, 1.
    /// </summary>
    void SetupCases() {
        caseStack = new Stack<Bookcase>();
        currentOrder++;
        List<int> order = orders[currentOrder % orders.Count];

        bookcase = bookcases[order[bookcases.Count - 1]];

        for (int i = 0; i < bookcases.Count - 1; i++) {
            caseStack.Push(bookcases[order[i]]);
        }
    }

    void LineUpCases() {
        caseStack = new Stack<Bookcase>();

        for(int i = bookcases.Count - 1; i >= 0; i--) {
            caseStack.Push(bookcases[i]);
        }
    }

    /// <summary>
    /// Three seconds after a full deployment, the held-back case is deployed only if exactly six
    /// cases show their idle sheet.
    /// </summary>
    IEnumerator DeployOneMore() {
        yield return new WaitForSeconds(3f);
        
        if(CasesOut() == 6) {
            DeployOne();
        }
    }

    /// <summary>
    /// Counts cases that are standing or deploying, judged by their current sheets; CasesOut counts
    /// only standing ones.
    /// </summary>
    int CasesDeployed() {
        int count = 0;

        for(int i = 0; i < bookcases.Count; i++) {
            if(bookcases[i].reader.GetSheet() == bookcases[i].s_idle 
                || bookcases[i].reader.GetSheet() == bookcases[i].s_deploy
                || bookcases[i].backgroundReader.GetSheet() == bookcases[i].s_b_deploy) {
                count++;
            }
        }

        return count;
    }

    int CasesOut() {
        int count = 0;

        for (int i = 0; i < bookcases.Count; i++) {
            if (bookcases[i].reader.GetSheet() == bookcases[i].s_idle) {
                count++;
            }
        }

        return count;
    }

    void HitConfirm() {
        hitConfirm = true;
    }

    public void DeployCallback() {
        TryRecall();
    }

    void Flip() {
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }

    void FaceLeft() {
        Vector3 scale = transform.localScale;
        scale.x = 1;
        transform.localScale = scale;
    }

    void FaceRight() {
        Vector3 scale = transform.localScale;
        scale.x = -1;
        transform.localScale = scale;
    }

    void FaceArmin() {
        if (armin.position.x > transform.position.x) {
            FaceRight();
        } else {
            FaceLeft();
        }
    }

    /// <summary>
    /// Slows time to 0.2 during the fade; WaitForSeconds uses scaled time, so the 0.3 second wait
    /// lasts about 1.5 real seconds before time is restored and the end scene loads.
    /// </summary>
    IEnumerator Die() {
        Engine.musicSource.clip = die;
        Engine.musicSource.PlayOneShot(Engine.musicSource.clip);

        Time.timeScale = 0.2f;

        Engine.FadeOut(true);
        yield return new WaitForSeconds(0.3F);
        Time.timeScale = 1;

        SceneManager.LoadScene("09_Demo_End");
    }
    #endregion

    #region Parse
    /// <summary>
    /// Takes per-frame animation data. The force is mirrored when facing left; only the flagged
    /// axes are applied, the other keeps its current velocity, and setAbsolute chooses between
    /// setting velocity and adding force. The message then triggers the matching action.
    /// </summary>
    public void ApplyFrameProperties(Retro.Properties props) {
        Vector3 Impact = new Vector3(props.force.x, props.force.y);
        if (!facingRight) {
            Impact.x *= -1;
        }
        if (props.x || props.y) {
            if (!props.x) { Impact.x = body.velocity.x; }
            if (!props.y) { Impact.y = body.velocity.y; }
            if (props.setAbsolute) { body.velocity = new Vector2(Impact.x, Impact.y); } else { body.AddForce(new Vector2(Impact.x, Impact.y)); }
        }

        if (props.message.Equals("Cast")) {
            CastMob();
        }
        else if (props.message.Equals("Teleport")) {
            Teleport();
        }
        else if (props.message.Equals("PhaseOneToTwo")) {
            StartPhaseTwo();
        }
        else if (props.message.Equals("Throw")) {
            ThrowQuill();
        }
        else if(props.message.Equals("CameraShake")) {
            Engine.camera.GetComponent<CameraScript>().Shake(0.4f, 1);
            DustFall();
        }
        else if (props.message.Equals("DustFall")) {
        }
    }
    #endregion

    /// <summary>
    /// Hurts her only for the two layer pairings checked here, passing the collider to Life.GetHurt
    /// and playing the hurt clip at 0.75 volume.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) {
        if ((transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) ||
            (transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13)) 
        {
            gameObject.GetComponent<Life>().GetHurt(col);
            Engine.SFXSource1.PlayOneShot(hurt, 0.75F);
        }
    }
}
