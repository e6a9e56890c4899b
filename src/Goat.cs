/*
 * Runs a ground enemy's behaviour as a state machine. Each frame Update samples grounding, the
 * player's position and facing, then Look raycasts toward the player to choose Jockey, Search or
 * Patrol, and Act sends the current state to its Do method. SetState and SetObjective share
 * objectiveStartTime and objectiveComplete, which the Do methods read to time animations and
 * decide when to move on. The objective (Charge or Jump) is picked on entering Jockey and then
 * steers Attack. Damage can force a charge, and a charge into a wall stuns the goat and damages
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Goat : MonoBehaviour
{
	private enum GState {Patrol, Jockey, Attack, Search, Hurt, Stun}
	/// <summary>
	/// The objective survives state changes: it is set on entering Jockey and read later by Attack,
	/// Look and HitConfirm.
	/// </summary>
	private enum GObjective {Wait, Charge, Jump, None}
	private GState state;
	private GObjective objective;
	
	// Loot
	public GameObject drop;
	
	// Sounds
	public AudioClip hurt;

	/// <summary>
	/// Counts hits taken outside Stun; reset to 0 when a forced charge starts or when Stun is
	/// entered.
	/// </summary>
	private int hitsTaken;
	/// <summary>
	/// Set when the player is seen. It widens sight range while facing the player and makes losing
	/// sight lead to Search instead of Patrol; DoSearch clears it.
	/// </summary>
	private bool alerted;
	
	// Internal behaviors
	private bool objectiveComplete;
	/// <summary>
	/// Time.time of the last state or objective change; TimeSinceObjective measures from here to
	/// time the crouch wind-up and the landing.
	/// </summary>
	private float objectiveStartTime;
	/// <summary>
	/// World x where a charge ends: one unit past the player on the far side, or 0.64 past the goat
	/// itself after HitConfirm.
	/// </summary>
	private float destination;
	
	// Logic
	[SerializeField] private LayerMask m_WhatIsGround;
	public bool grounded;
	private bool hasJumped;
	
	// Sheets
	public Retro.Sheet s_idle;
	public Retro.Sheet s_hurt;
	public Retro.Sheet s_crouch;
	public Retro.Sheet s_daze;
	public Retro.Sheet s_death;
	public Retro.Sheet s_jump_t;
	public Retro.Sheet s_jump;
	public Retro.Sheet s_fall_t;
	public Retro.Sheet s_fall;
	public Retro.Sheet s_land;
	public Retro.Sheet s_skid;
	public Retro.Sheet s_search;
	public Retro.Sheet s_paw;
	public Retro.Sheet s_charge;
	public Retro.Sheet s_skid_ground;
	public Retro.Sheet s_stun;
	public Retro.Sheet s_recover;
	
	private Transform initial;
	private TelnorixAnimator animator;
	private Rigidbody2D body;
	/// <summary>
	/// Mirrors the sign of localScale.x, but it is only re-read at the start of Update, so
	/// FaceTarget's flip shows up here on the next frame.
	/// </summary>
	private bool facingRight;
	private Vector2 initPos;
	private Vector3 targetPos;
	
	// Dying
	private bool dying;
	private float dieTime;
	
	// Platform
	public GoatPlatform platform;

    // Start is called before the first frame update
    void Start()
    {
    	body = transform.GetComponent<Rigidbody2D>();
		animator = transform.GetComponent<TelnorixAnimator>();
		animator.Play(s_idle,8,true);
		initPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
    	// Get grounded
    	// setup look values
    	grounded = IsGrounded();
    	targetPos = Engine.player.transform.position;
    	// A scale x of exactly 0 counts as facing right.
    	facingRight = (transform.localScale.x < 0.0f) ? false : true;
        	
        // Behavior tree
        if(!dying) {
		    // Sight is ignored in these states, so seeing or losing the player cannot interrupt a
		    // hurt, an attack or a stun.
		    if(!state.Equals(GState.Hurt) && !state.Equals(GState.Attack) && !state.Equals(GState.Stun)) {
		    	Look();
		    }
		    if(!animator.paused) {
		    	Act();
		    }
		    
	    	// Custom die time.
	    	if(dieTime != 0.0f) {
	    		// Example: PrepareToDie at t=10.0 in mid-air; Die runs on landing or at the first
	    		// frame after t=10.33, whichever comes first.
	    		if((Time.time - dieTime > 0.33f) || grounded) {
	    			Die();
	    		}
	    	}
        }
    }
    
    public void Look() {
    
    	// The ray stops at the first collider on any of these layers, including the block (10) and
    	// platform (11) layers named elsewhere, so terrain can hide the player.
    	int mask = (1 << 8) | (1 << 10) | (1 << 11) | (1 << 12) | (1 << 20) | (1 << 23);
    	
    	float dist;
    	// 3.12 only when already alerted and facing the player; otherwise 2.56.
    	if(alerted && IsFacingTarget()) {
    		dist = 3.12f;
    	} else {
    		dist = 2.56f;
    	}
    	RaycastHit2D result = Physics2D.Raycast(transform.position,targetPos-transform.position,dist,mask);
    	// Also raycast from feet
    	// Player is a little hard to see up close otherwise
    	if(result.transform == null)
    		result = Physics2D.Raycast(new Vector2(transform.position.x,transform.position.y-0.16f),targetPos-transform.position,dist,mask);
    	
    	// Look for target
    	if(result.transform != null && IsFacingTarget()) {
    	
    		// Repeated calls while in Jockey do nothing, because SetState ignores a same-state
    		// request without override.
    		if(result.transform == Engine.player.transform) {
    			alerted = true;
    			SetState(GState.Jockey);
    		}
    		
    	} else if (objective != GObjective.Charge) {
    		// Forget the target if you don't see them
    		if(alerted) {
    			// Reached only when the player is unseen or behind the goat and no charge is under
    			// way.
    			SetState(GState.Search);
    		} else {
	    			// Patrol otherwise
	    			SetState(GState.Patrol);
    		}
    	}
    }
    
    public void Act() {
    	switch(state) {
			case GState.Patrol  : DoPatrol();		break;
			case GState.Jockey  : DoJockey();		break;
			case GState.Attack  : DoAttack();		break;
			case GState.Search  : DoSearch();		break;
			case GState.Hurt    : DoHurt();		break;
			case GState.Stun    : DoStun();		break;
		}
    }
    
    /// <summary>
    /// The sound plays on every hit, but during Stun nothing else happens. If a paw or charge is
    /// playing, hitsTaken keeps climbing past 3 and the next eligible hit starts the charge.
    /// </summary>
    public void TakeDamage(BoxCollider2D col) {
    	// Sound
    	Engine.SFXSource1.PlayOneShot(hurt,0.75f);
    	if(!state.Equals(GState.Stun)) {
    		// Keep track of how many times the goat's been hit.
    		hitsTaken++;
    		
    		// On this exact hit
    		if(hitsTaken == 3) {
    			// Turns only on exactly the third hit, so later hits in the same run do not turn
    			// it again.
    			FaceTarget();
    		}
    		
    		// Charge if you're hit in quick succession
    		// Don't stop a paw or charge, only look out for hits
    		if(hitsTaken >= 3 && !animator.IsPlayingSheet(s_paw) && !animator.IsPlayingSheet(s_charge)) {
    			
    			// Override restarts the objective timer and re-aims the destination even if Charge
    			// was already set.
    			SetObjective(GObjective.Charge,true);
    			SetState(GState.Jockey);
    			
    			hitsTaken = 0;
    		}
    	
	    	// Flinching needs ground contact or a collider named "Parry", and a paw or charge in
	    	// progress is never interrupted.
	    	if(IsGrounded() || col.transform.name.Equals("Parry")) {
	    		if(!animator.IsPlayingSheet(s_charge) && !animator.IsPlayingSheet(s_paw)) {
	    			// Faces the attacker's side before the hurt animation.
	    			if(col.transform.position.x > transform.position.x) {
	    				FaceRight();
	    			} else {
	    				FaceLeft();
	    			}
					// Go to hurt state  
		    		SetState(GState.Hurt,true);
	    		}
	    	}
    	}
    }
    
    public void PrepareToDie() {
    	dieTime = Time.time;
    }
    
    public void Die() {
    	dying = true;
    	// Physics stops before the goat is deactivated; once inactive, Update no longer runs.
    	transform.GetComponent<Rigidbody2D>().isKinematic = true;
    	GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(this.transform.gameObject,10);
		GameObject.Find("GameEngine").GetComponent<Engine>().DropCoins(this.transform.gameObject,3);
		GameObject.Find("GameEngine").GetComponent<Engine>().DropGeneric(this.transform.gameObject,drop,0.3f);
    	gameObject.SetActive(false);
    }
    
    IEnumerator DestroyThis() {
    	yield return new WaitForSeconds(0.125f);
    	this.gameObject.SetActive(false);
    	GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject,10);
    }
    
    /// <summary>
    /// Clearing dying and dieTime keeps Update from calling Die again straight after reactivation.
    /// </summary>
    public void Respawn() {
    	gameObject.SetActive(true);
    	dying = false;
    	dieTime = 0.0f;
    	body.isKinematic = false;
    	// Override reruns Patrol setup even if the state was already Patrol.
    	SetState(GState.Patrol, true);
    	animator.Play(s_idle,8,true);
    	Life enemyInfo = GetComponent<Life>();
    	// Respawning refills both health and energy to their maximums, and the Life is alive again.
    	enemyInfo.Revive();
    	enemyInfo.energy = enemyInfo.maxEnergy;
    }
    
//#####################################################
// Basic State changes
//#####################################################
    
    private void SetState(GState newState) {
    	// Without override, asking for the current state leaves timers and animation untouched.
    	SetState(newState,false);
    }
    
    private void SetState(GState newState, bool overRide) {
	    // Only if state is different.
	    // Reapplying a state seems to prevent it from working
	    if(!newState.Equals(state) || overRide) { 
	    	
	    	// Setup objectives
	    	objectiveComplete = false;
    		objectiveStartTime = Time.time;
	    	
	    	state = newState;

	    	switch(state) {
	    		case GState.Patrol : 
	    			SetObjective(GObjective.Wait);
	    		break;
	    		case GState.Jockey : 
	    			// Choose objective
	    			if(Mathf.Abs(targetPos.y-transform.position.y) < 0.32f) {// Not jumping
	    				SetObjective(GObjective.Charge);
	    				animator.Play(s_paw,12,false);
	    			} else {
	    				SetObjective(GObjective.Jump);
	    				animator.Play(s_crouch,8,true);
	    			}
    			break;
	    		case GState.Attack : 	
	    			// Destination is re-aimed only while facing the player; otherwise the one set
	    			// by SetObjective stands.
	    			if(objective == GObjective.Charge) {
	    				if(IsFacingTarget()) {
	    					// Example: goat x=2, player x=5 gives sDest 1 and destination 6.
	    					float sDest = (transform.position.x > targetPos.x)? -1 : 1;
			        		destination = targetPos.x + sDest;
	    				}
	    				animator.Play(s_charge,18,true);
	    			}
    			break;
	    		case GState.Hurt : 	animator.Play(s_hurt,8,false,true);	break;
	    		case GState.Stun : 	
	    			// A stun wipes the hit count, so forced charges need three fresh hits
	    			// afterwards.
	    			hitsTaken = 0;
	    			animator.Play(s_stun,8,false,true);	
	    		break;
	    		case GState.Search : 	animator.Play(s_search,8,false,true);	break;
	    	}
    	}
    }
    
    private void SetObjective(GObjective newObjective) {
    	SetObjective(newObjective,false);
    }
    
    private void SetObjective(GObjective newObjective, bool overRide) {
    	if(!newObjective.Equals(objective) || overRide) { 
    	
    		objectiveComplete = false;
    		objectiveStartTime = Time.time;
		
    		objective = newObjective;
    	}
		
		// These run even when the objective is unchanged, so every call resets hasJumped for Jump
		// and re-aims the destination for Charge.
		if(objective == GObjective.Jump) {
			hasJumped = false;
		}
		if(objective == GObjective.Charge) {
			// One unit past the player, on the side away from the goat.
			float side = (transform.position.x > targetPos.x)? -1 : 1;
			destination = targetPos.x + side;
		}
    }
    
//#####################################################
// DO ACTIONS!!
//#####################################################
	// Patrol
	public void DoPatrol() {
		animator.Play(s_idle,8,true);
	}
	// Jockey
	public void DoJockey() {
		// Leaves Jockey once the paw animation has finished, or once 0.75 s have passed in a
		// crouch since the objective was set.
		if(((animator.GetSheet() == s_paw) && (!animator.IsPlaying())) || ((TimeSinceObjective()>0.75f)&&(animator.GetSheet() == s_crouch))) {
			// A charge always proceeds; a jump also needs the player within 1.96 units.
			if(IsInAttackRange()||(objective==GObjective.Charge)) {
				// GET'EM!!!
				SetState(GState.Attack);
			}
		}
	}

	// Attack
	public void DoAttack() {
		if(!objectiveComplete) {
	    	if(objective.Equals(GObjective.Jump)) { // Jump at player
	    		
	    		if(!IsGrounded()) {
	    			// Switches to the fall animation only while moving downward in the air.
	    			if(body.velocity.y < 0) {
	    				animator.PlayTransition(s_fall_t,8,s_fall,8,true);
	    			}
	    		}
	    	
	    		if(IsGrounded()) {
	    			if(platform != null) {
	    				// Called on every grounded frame of a jump attack.
	    				platform.Fall();
	    			}
			     	// On ground: Pre-land or land
			     	if(!hasJumped && !animator.IsPlayingSheet(s_jump_t)) {
			     		// The first grounded frame starts the takeoff; hasJumped keeps it from
			     		// restarting.
			     		animator.PlayTransition(s_jump_t,8,s_jump,8,true,false);
			     		hasJumped = true;
			     	} else if(hasJumped && TimeSinceObjective()> 0.2f) {
			     		objectiveComplete = true;
			     		
			     		// Land or skid
			     		if(IsFacingTarget()) {
			     			animator.Play(s_land,6,false);
			     		} else {
			     			FaceTarget();
			     			animator.Play(s_skid,12,false);
			     		}
			     	}
			    }
			} else { // Rampage at player
				Charge();
				// Past the destination in the facing direction, the charge ends with a turn and a
				// skid.
				if(IsBeyondDestination()) {
		     		objectiveComplete = true;
		     		FaceTarget();
		     		animator.Play(s_skid_ground,12,false);
	     		}
	     		
	     		// Stun out if you hit a wall
		     	if(IsHittingWall() && !animator.paused) {
		     		// Face the wrong way
		     		if(facingRight){
		     			FaceLeft();
		     		} else {
		     			FaceRight();
		     		}
		     		SetState(GState.Stun);
		     		// Take damage
		     		List<Retro.BoxProperty> props = new List<Retro.BoxProperty>();
		     		// Self-damage of 20 with hitstop 3, sent through the same Life.GetHurt
		     		// property path as other hits.
		     		Retro.BoxProperty damage = new Retro.BoxProperty("damage",Retro.PDataType.Float);
					damage.floatVal = 20;
					Retro.BoxProperty hitstun = new Retro.BoxProperty("hitstop",Retro.PDataType.Float);
					hitstun.floatVal = 3;
					props.Add(damage);
					props.Add(hitstun);
		     		gameObject.GetComponent<Life>().GetHurt(props);
		     		animator.HitStop(Engine.standardHitStop*2);
		     	} 
			}
		}
		
		// After a completed attack, waits for the land or skid animation to finish, then returns
		// to Patrol.
		if(objectiveComplete && !animator.IsPlaying()) {
			SetState(GState.Patrol);
		}
	}	
	// Hurt
	public void DoHurt() {
		if(!objectiveComplete) {
			// Check if time has ended
			if(animator.GetSheet() != s_hurt) {
				// Replays the hurt sheet if another animation took over; Patrol follows on the
				// frame after it finishes.
				animator.Play(s_hurt,8,false,true);
			} else if(!animator.IsPlaying()) {
				objectiveComplete = true;
			}
		} else { // Go to patrol state
			SetState(GState.Patrol);
		}
	}
	// Search
	public void DoSearch() {
		if(!objectiveComplete) {
			// Targeting!
			if(animator.IsPlaying()) {
				// Look for target
				targetPos = Engine.player.transform.position;
				// Unlike Look, this mask leaves out the block layer (10) and uses a fixed 3.12
				// range.
				int mask = (1 << 8) | (1 << 11) | (1 << 12) | (1 << 23);
				RaycastHit2D result = Physics2D.Raycast(transform.position,targetPos-transform.position,3.12f,mask);
				if(result.transform != null)
		    		if(result.transform == Engine.player.transform) {
		    			// Only react if its turning the right direction
		    			if((animator.GetCurrentFrame() > 4 && !IsFacingTarget()) 
		    				|| (animator.GetCurrentFrame() < 4 && IsFacingTarget())) {
		    				FaceTarget();
		    				objectiveComplete = true;
		    				SetState(GState.Jockey);
		    				return;
		    			}
		    		}
			} else {
				// A search that ends without sighting clears alerted and returns to Patrol on the
				// next frame.
				objectiveComplete = true;
			}
		} else { // Go to patrol state
			alerted = false;
			SetState(GState.Patrol);
		}
	}
	// Stun
	public void DoStun() {
		if(!objectiveComplete) {
			// Check if time has ended
			if(!animator.IsPlaying()) {
				objectiveComplete = true;
			}
		} else { // Go to search state
			// After the stun animation the goat searches rather than patrols.
			SetState(GState.Search);
		}
	}
	
//#####################################################
// Actions
//#####################################################

	public void FaceRight() {
		Vector3 temp = transform.localScale;
		facingRight = true;
    	// Sets scale x to exactly 1 or -1, dropping any other magnitude.
    	temp.x = 1;
    	transform.localScale = temp;
	}
	public void FaceLeft() {
		Vector3 temp = transform.localScale;
		facingRight = false;
    	temp.x = -1;
    	transform.localScale = temp;
	}
	
	public void Charge() {
		float dir = (transform.localScale.x > 0)? 1 : -1;
		// Constant 3 units/s along the facing sign; vertical velocity is kept, so gravity still
		// applies.
		body.velocity = new Vector2(3.0f * dir,body.velocity.y);
	}
	
	public bool IsSafeToWalk() {
		int mask = 1 << 11; // platform layer
		RaycastHit2D forwardPlaceCheck;
    	if(facingRight){
        	// Casts 0.32 units diagonally down-forward from 0.36 below the centre, on the platform
        	// layer only; true means ground is there.
        	forwardPlaceCheck = Physics2D.Raycast(transform.position-new Vector3(0,0.36f),new Vector2(0.5f,-0.5f),0.32f,mask);
        } else {
        	forwardPlaceCheck = Physics2D.Raycast(transform.position-new Vector3(0,0.36f),new Vector2(-0.5f,-0.5f),0.32f,mask);
        }
        if(forwardPlaceCheck.transform != null) {
        	return true;
        }
    	return false;
	}
	
//#####################################################
// Checks
//#####################################################
	
	// Attacking
	public bool IsInAttackRange() {
		if(Vector2.Distance(Engine.player.transform.position,transform.position) < 1.96f) {
			return true;
		}
		return false;
	}
	
	public bool IsFacingTarget() {
		if((facingRight && targetPos.x > transform.position.x)||
		   (!facingRight && targetPos.x < transform.position.x)) {
			return true;
		}
		return false;
	}
	
	public void FaceTarget() {
    	// Flips the current scale sign and leaves facingRight unchanged, so IsFacingTarget keeps
    	// the old answer until the next Update.
    	if(!((facingRight && targetPos.x > transform.position.x)||(!facingRight && targetPos.x < transform.position.x)))
    		transform.localScale = new Vector3(transform.localScale.x*-1,transform.localScale.y,1);
	}
    public bool IsBeyondDestination() {
    	// True once the goat has moved past the destination in the direction it faces.
    	return ((facingRight && destination < transform.position.x) || (!facingRight && destination > transform.position.x));
    } 
    
    public bool IsHittingWall() {
    	int mask = 1 << 10; // Block layer
    	Vector3 offset;
    	if(facingRight) {
    		offset = new Vector3(1,0);
    	} else {
    		offset = new Vector3(-1,0);
    	}
    	// A 0.32-unit ray forward from the centre, checking only the block layer.
    	RaycastHit2D result = Physics2D.Raycast(transform.position,offset,0.32f,mask);
    	return (result.collider != null);
    }
    
    public bool IsGrounded() {
    	// Rising never counts as grounded, so a takeoff frame is not read as a landing.
    	if(body.velocity.y > 0.0f) {
    		return false;
    	}
    	
    	// A 0.4-wide strip from 0.42 to 0.48 below the centre.
    	Vector2 corner = new Vector2(transform.position.x-0.2f, transform.position.y-0.42f);
    	Vector2 far = new Vector2(transform.position.x+0.2f, transform.position.y-0.48f);
    	Collider2D[] rayHits = Physics2D.OverlapAreaAll(corner,far,m_WhatIsGround);
    	
    	for (int i = 0; i < rayHits.Length; i++)
    	{
    		// Ignore self
    		if(rayHits[i].gameObject != gameObject) {
	    		if(rayHits[i].transform.parent != null) {
	    			if(rayHits[i].transform.parent.gameObject != gameObject) {
		    			return true;
		    		}
	    		} else {
	    			return true;
	    		}
    		}
    	}
    	
    	return false;
    }
    
    private float TimeSinceObjective() {
    	return (Time.time - objectiveStartTime);
    }
    
//#####################################################################
// Specific Components
//#####################################################################

	public void HitConfirm() {
		// Affect target position when hitting charge.
		// Mostly to make it a bit more consistent
		if(objective == GObjective.Charge) {
			// Example: goat x=2, player x=3 gives destination 2.64, cutting the charge short after
			// a hit lands.
			float side = (transform.position.x > targetPos.x)? -0.64f : 0.64f;
			destination = transform.position.x + side;
		}
	}
	
	private void ApplyFrameProperties(Retro.Properties props) {
        Vector3 force = new Vector3(props.force.x,props.force.y);
        // Frame forces are authored facing right and mirrored when facing left.
        if(!facingRight) {
            force.x = -force.x;
        }
        // Only flagged axes apply; an unflagged axis keeps its current velocity in absolute mode,
        // or adds no force otherwise.
        if(props.x || props.y) {
            if(!props.x) {
                force.x = props.setAbsolute ? body.velocity.x : 0f;
            }
            if(!props.y) {
                force.y = props.setAbsolute ? body.velocity.y : 0f;
            }
            
            if(props.setAbsolute) {
                body.velocity = force;
            } else {
                body.AddForce(force);
            }
        }
    }
    
    // Custon hit functionality, as this needs to have a separate physics and trigger boxes, causing gameObject.GetHurt to lose target
	private void OnTriggerEnter2D(Collider2D col) {
		// Only these two layer pairings deal damage; any other overlap is ignored.
		if( (transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) // enemy hurtbox and Proj_Player 
		 || (transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13)) // proj enemy and player hurtbox
			gameObject.GetComponent<Life>().GetHurt(col);
	}
}
