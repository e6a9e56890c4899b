/*
 * Drives a ground enemy through a state machine. Update checks footing and facing, runs a sight
 * check in the calm and chase states, and calls the current state's Do method unless the animator
 * is paused. It forces Fall whenever the enemy is off the ground. SetState is the one place states
 * change: it starts the state's animation, picks walk targets, clears armour and resets
 * objectiveComplete and the objective timer that the Do methods read to decide when to move on.
 * Frame data reaching ApplyFrameProperties pushes the body and arms prop throws.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Wolverine : MonoBehaviour
{
	public AudioClip hurt;

	// enumerator
	enum WState { Walk, Idle, Jockey, Howl, Slash, Grab, Daze, None, Hurt, Search, Block, Fall, Throw };



	// internals
	WState myState;
	bool canAct = true;
	/// <summary>
	/// Set by WalkTo on arrival or at a ledge, or by a Do method when its animation ends; every
	/// state change clears it.
	/// </summary>
	bool objectiveComplete;
	[SerializeField] private LayerMask m_WhatIsGround;
	public bool grounded;

	//animation sheets

	public Retro.Sheet s_idle;
	public Retro.Sheet s_walk;
	public Retro.Sheet s_hurt;
	public Retro.Sheet s_slash;
	public Retro.Sheet s_grab_start;
	public Retro.Sheet s_grab_active;
	public Retro.Sheet s_grab_miss;
	public Retro.Sheet s_knockback;
	public Retro.Sheet s_land;
	public Retro.Sheet s_daze;
	public Retro.Sheet s_death;
	public Retro.Sheet s_howl;
	public Retro.Sheet s_search;
	public Retro.Sheet s_block;
	public Retro.Sheet s_throw;
	public Retro.Sheet s_fall_t;
	public Retro.Sheet s_fall;
	public Retro.Sheet s_fall_r;

	// other (non-enemy)
	Liftable prop;
	bool pickup;
	public GameObject drop;

	Transform initial;
		
	TelnorixAnimator animator;

	Rigidbody2D my_rigidBody;

	//behaviour

	bool facingRight;
	Vector2 destination;
	/// <summary>
	/// Centre of the wander range: Walk picks targets up to 2.56 to either side of this point.
	/// </summary>
	Vector2 initPos;
	/// <summary>
	/// Used both as the distance that allows a slash or grab and as the stand-off distance of the
	/// chase destination.
	/// </summary>
	float attackRange = 0.75f;
	float objectiveStartTime;
	Vector3 targetPos;

	bool dying;
	float dieTime = 0;
	/// <summary>
	/// Once set, sight reaches 3.12 instead of 1.96, and losing sight starts Search rather than
	/// Idle; DoSearch clears it when the search ends.
	/// </summary>
	bool alerted = false;

	/// <summary>
	/// The fourth hit starts blocking; the sixth, while still blocking, is answered with a slash
	/// and the count restarts.
	/// </summary>
	int hitsTaken = 0;

	Life life;

	/// <summary>
	/// Armed by the "Throw" frame message and cleared on entering the Throw state, so each throw
	/// waits for its own animation frame.
	/// </summary>
	bool readyToThrow;

	// Start is called before the first frame update
	void Start()
	{
		my_rigidBody = transform.GetComponent<Rigidbody2D>();
		
		animator = transform.GetComponent<TelnorixAnimator>();

		initPos = new Vector3(transform.position.x, transform.position.y);

		facingRight = transform.localScale.x > 0 ? true : false;

		life = GetComponent<Life>();

		// Override makes sure the entry actions (idle animation, objective timer reset) run at
		// start.
		SetState(WState.Idle, true);
	}

	// Update is called once per frame
	void Update()
	{
		if (!pickup && prop != null) {
			pickup = true;
		}

		grounded = IsGrounded();

		// Facing is derived from the sign of the x scale, which FaceLeft and FaceRight set.
		facingRight = transform.localScale.x > 0 ? true : false;

		targetPos = Engine.player.transform.position;

		if (!dying) {

			// Sight is only checked in calm, chase or daze states, so seeing the player cannot cut
			// short attacks, hurt, block, fall, search or throw.
			if (myState == WState.None || myState == WState.Idle || myState == WState.Walk || myState == WState.Jockey || myState == WState.Daze) {
				Look();
			}

			// A paused animator freezes the state logic, but the fall and death checks below still
			// run.
			if (!animator.paused) {
				Act();
			}
	
			// SetState ignores a repeat of the current state, so staying airborne does not restart
			// the fall animation.
			if (!IsGrounded()) {
				SetState(WState.Fall);
			}

			if (dieTime != 0) {
				// Death waits for landing or 0.1 seconds after PrepareToDie, whichever comes
				// first.
				if (Time.time - dieTime > 0.1f || grounded) {
					Die();
				}
			}
		}

		pickup = false;
	}

	public void Look()
	{
		targetPos = Engine.player.transform.position;

		int mask = 1 << 23 | 1 << 20 | 1 << 12 | 1 << 11 | 1 << 10 | 1 << 8;

		// The ray stops at the first collider in the mask, so anything on those layers between the
		// two blocks sight.
		RaycastHit2D ray = Physics2D.Raycast(transform.position, targetPos - transform.position, alerted ? 3.12f : 1.96f, mask);

		bool seen = false;

		if (ray.transform != null && ray.transform == Engine.player.transform && IsFacingTarget()) {

			seen = true;

			// The first sighting howls; later sightings switch to Jockey unless it is already
			// chasing or idle.
			if (!alerted) {
				SetState(WState.Howl);
			} else {
				
				if (!myState.Equals(WState.Jockey) && !myState.Equals(WState.Idle)) {
					SetState(WState.Jockey);
				}
			}

			alerted = true;
		}

		if (!seen) {

			// Losing sight after an alert starts Search; otherwise the enemy returns to Idle
			// unless already wandering.
			if (alerted) {
				SetState(WState.Search);
			} else {

				if (!myState.Equals(WState.Idle) && !myState.Equals(WState.Walk)) {
					SetState(WState.Idle);
				}
			}
		}
	}

	public void Act()
	{
		switch (myState) {
			case WState.Walk:
				DoWalk();
			break;

			case WState.Idle:
				DoIdle();
			break;

			case WState.Slash:
				DoSlash();
			break;			

			case WState.Jockey:
				DoJockey();
			break;

			case WState.Hurt:
				DoHurt();
			break;

			case WState.Howl:
				DoHowl();
			break;

			case WState.Grab:
				DoGrab();
			break;

			case WState.Daze:
				DoDaze();
			break;

			case WState.Search:
				DoSearch();
			break;
			
			case WState.Block:
				DoBlock();
			break;
			
			case WState.Fall:
				DoFall();
			break;
			
			case WState.Throw:
				DoThrow();
			break;
		}
	}

	public void TakeDamage(BoxCollider2D col)
	{
		Engine.SFXSource1.PlayOneShot(hurt, 0.75f);


		hitsTaken++;

		// Only the fourth hit turns the enemy; later hits leave its facing alone.
		if (hitsTaken == 4) {
			FaceArmin();
		}

		if (hitsTaken >= 4) {
			SetState(WState.Block, true);
		}

		// Hits four and five re-enter Block with override, restarting its animation and one-second
		// timer; hit six turns the block into a slash.
		if (myState.Equals(WState.Block) && hitsTaken >= 6) {
			SetState(WState.Slash);
			hitsTaken = 0;
		}

		// Because && binds tighter than ||, a Parry hit or a thrown Liftable always causes the
		// hurt reaction, while other hits do so only outside slash, grab start, chase and block.
		if (!animator.IsPlayingSheet(s_slash) && !animator.IsPlayingSheet(s_grab_start) && !myState.Equals(WState.Jockey)  && !myState.Equals(WState.Block) || col.transform.name.Equals("Parry") || col.GetComponentInParent<Liftable>() != null) {
			FaceArmin();
			animator.Play(s_hurt, 8, false, true);
			SetState(WState.Hurt);
		}
	}

	public void PrepareToDie()
	{
		dieTime = Time.time;
	}

	public void Die()
	{
		// Dying stops all state logic in Update; the engine spawns the explosion, five coins and
		// the drop before the object is deactivated.
		dying = true;
		GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 20);
		GameObject.Find("GameEngine").GetComponent<Engine>().DropCoins(gameObject, 5);
		GameObject.Find("GameEngine").GetComponent<Engine>().DropGeneric(transform.gameObject, drop, 0.3f);

		gameObject.SetActive(false);
	}

	IEnumerator DestroyThis()
	{
		yield return new WaitForSeconds(0.6f);
		GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 20);
	}

	/// <summary>
	/// Undoes Die: reactivates the object, clears the death timer and restores full energy.
	/// </summary>
	public void Respawn()
	{
		gameObject.SetActive(true);
		dying = false;
		dieTime = 0;
		SetState(WState.Idle, true);
		animator.Play(s_idle, 8, true);
		life.Revive();
		life.energy = life.maxEnergy;
	}

	void SetState(WState newState)
	{
		SetState(newState, false);
	}

	void SetState(WState newState, bool overRide)
	{
		// Override lets a state restart itself, resetting its timer and animation.
		if (!newState.Equals(myState) || overRide) {
			myState = newState;

			// Armour is cleared on every change, so only the Block state keeps it.
			life.SetArmoured(false);

			switch (myState)
			{
				case WState.Jockey:
					// Example: enemy at x 5, player at 3, so sign is 1 and the target is 3.6 to
					// 3.9, stopping short on the enemy's own side.
					float sign = transform.position.x > Engine.player.transform.position.x ? 1 : -1;
					destination = new Vector2(
						Engine.player.transform.position.x + sign * attackRange * Random.Range(0.8f, 1.2f),
						transform.position.y
					);

					animator.Play(s_walk, 8, true);
				break;

				case WState.Walk:
					destination = new Vector2(
						initPos.x + Random.Range(-2.56f, (2.56f)),
						initPos.y
					);

					// Example: initPos.x 0, enemy at 1.0, roll 1.3; the gap 0.3 is under 0.64, so
					// the target moves to 1.94 or 0.66.
					if (Mathf.Abs(destination.x - transform.position.x) < 0.64f) {
						destination.x += Random.Range(0.0f,1.0f) > 0.5f ? 0.64f : -0.64f;
					}

					animator.Play(s_walk, 8, true);
				break;

				case WState.Idle:
					animator.Play(s_idle, 8, true);
				break;

				case WState.Howl:
					animator.Play(s_howl, 7, false);
				break;

				case WState.Hurt:
					animator.Play(s_hurt, 6, false);
				break;

				case WState.Daze:
					animator.Play(s_hurt, 6, false);
				break;

				case WState.Grab:
					animator.Play(s_grab_start, 6, false);
				break;

				case WState.Slash:
					animator.Play(s_slash, 12, false);
				break;

				case WState.Search:
					animator.Play(s_search, 10, false);
				break;
				
				case WState.Block:
					life.SetArmoured(true, 0.3f);
					animator.Play(s_block, 8, false);
				break;
				
				case WState.Fall:
					animator.PlayTransition(s_fall_t, 10, s_fall, 10, false);
				break;
				
				case WState.Throw:
					// Needs a prop, which DoJockey ensures by entering Throw only after FindProp
					// succeeds.
					readyToThrow = false;
					prop.Lift();
					prop.transform.localScale = transform.localScale;
					animator.Play(s_throw, 8, false);
				break;
			}

			objectiveComplete = false;
			objectiveStartTime = Time.time;
		}
	}

	public void DoWalk()
	{
		// Walk lasts until arrival or 2 seconds; Idle then lasts 2 seconds before a new walk,
		// giving a wander loop.
		if (!objectiveComplete && ObjectiveTime() < 2) {
			WalkTo(destination);
		} else {
			SetState(WState.Idle);
		}
	}

	public void DoIdle()
	{
		if (!objectiveComplete && ObjectiveTime() < 2) {

		} else {
			SetState(WState.Walk);
		}
	}

	public void DoJockey()
	{
		if (!objectiveComplete) {
			// The chase does not turn toward its destination, so facing during a chase comes only
			// from other turns such as FaceArmin.
			WalkTo(destination, false);
		}

		// SetState resets the objective, so after switching to Throw the attack check below cannot
		// fire this frame.
		if (FindProp()) {
			SetState(WState.Throw);
		}

		if (objectiveComplete || ObjectiveTime() > 1.0f) {

			if (IsInAttackRange()) {
				// About two thirds of attacks are slashes and one third grabs.
				if (Random.Range(0.0f, 1.0f) > 0.33f) {
					SetState(WState.Slash);				
				} else {
					SetState(WState.Grab);
				}
			} else {
				// DoIdle's own test decides: once the destination is reached or 2 seconds pass it
				// switches to Walk, otherwise the chase continues.
				DoIdle();
			}
		}
	}

	public void DoHowl()
	{
		if (!objectiveComplete) {

			if (!animator.IsPlaying()) {
				objectiveComplete = true;
			}

			// A close, faced player cuts the howl short with a slash.
			if (IsInAttackRange() && IsFacingTarget()) {
				SetState(WState.Slash);
			}

		} else {
			SetState(WState.Jockey, true);
		}
	}

	public void DoSlash()
	{
		if (!objectiveComplete) {

			if (!animator.IsPlaying()) {
				objectiveComplete = true;
			}

		} else {
			SetState(WState.Jockey, true);
		}
	}

	public void DoGrab()
	{
		if (!animator.IsPlaying()) {

			// Two stages: when the start animation ends, the grab lands only if every check
			// passes, else the miss plays; when the active animation ends, the player is released.
			if (animator.GetSheet() == s_grab_start) {
				if (IsInGrabRange() && IsFacingTarget() && Engine.armin.GetComponent<Life>().IsVulnerable() && Engine.armin.GetComponent<ArminBehaviour>().playerControl && Engine.armin.GetComponent<ArminBehaviour>().IsGrounded()) {
					animator.Play(s_grab_active, 6, false);
					Engine.player.transform.GetComponent<ArminBehaviour>().GetGrabbed(1.0833334f);
				} else {
					animator.Play(s_grab_miss, 6, false);
				}
			} else if (animator.GetSheet() == s_grab_active) {
				animator.Play(s_idle);
				Engine.player.transform.GetComponent<ArminBehaviour>().FinishGrab(40, transform.position);
				objectiveComplete = true;
			}
		}

		if (!animator.IsPlaying() && animator.mySheet == s_grab_miss) {
			objectiveComplete = true;
		}

		if (objectiveComplete) {
			SetState(WState.Jockey);			
		}
	}

	public void DoDaze()
	{
		if (!objectiveComplete) {

			if (!animator.IsPlaying()) {
				objectiveComplete = true;
			}

		} else {
			SetState(WState.Jockey, true);
		}
	}

	public void DoSearch()
	{
		if (!objectiveComplete) {

			if (animator.IsPlaying()) {

				targetPos = Engine.player.transform.position;

				int mask = 1 << 23 | 1 << 12 | 1 << 11 | 1 << 8;

				RaycastHit2D ray = Physics2D.Raycast(transform.position, targetPos - transform.position, 3.12f, mask);

				if (ray.transform != null && ray.transform == Engine.player.transform) {

					// Sighting counts only in frame windows: frames 9 to 12 while facing away, or
					// frame 13 onward while facing the player.
					if ((animator.GetCurrentFrame() >= 9 && animator.GetCurrentFrame() <= 12 && !IsFacingTarget()) || animator.GetCurrentFrame() >= 13 && IsFacingTarget()) {

						FaceArmin();

						objectiveComplete = true;
						SetState(WState.Howl);
					}
				}

			} else {
				objectiveComplete = true;
			}

		} else {
			alerted = false;
			SetState(WState.Idle);
		}
	}

	public void DoBlock()
	{
		// Holds the block for one second, then resumes the chase.
		if (!objectiveComplete && ObjectiveTime() < 1.0f) {

		} else {
			SetState(WState.Jockey);
		}		
	}

	public void DoFall()
	{
		// Landing plays the recovery sheet once; Idle follows when it ends.
		if (IsGrounded() && animator.mySheet != s_fall_r) {
			animator.Play(s_fall_r);
		}

		if (animator.mySheet == s_fall_r && !animator.IsPlaying()) {
			objectiveComplete = true;
			SetState(WState.Idle);
		}
	}

	public void DoHurt()
	{
		if (!objectiveComplete) {

			if (!animator.IsPlaying()) {
				objectiveComplete = true;
			}
		} else {
			SetState(WState.Jockey, true);
		}
	}

	public void DoThrow()
	{
		if (!objectiveComplete) {

			// Turning away from the player cancels the throw: the prop is dropped and a search
			// begins.
			if (!IsFacingTarget()) {
				DropProp();
				SetState(WState.Search);
			}

			if (prop != null) {
				// Keeps the carried prop at the centre of the child "Prop" collider each frame
				// until it is thrown.
				prop.transform.position = transform.Find("Prop").GetComponent<BoxCollider2D>().bounds.center;

				if (readyToThrow) {
					Throw();
				}
			}

			if (!animator.IsPlaying()) {
				objectiveComplete = true;
			}
		} else {
			SetState(WState.Jockey, true);
		}
	}

	public void FaceRight()
	{
		Vector3 scale = transform.localScale;
		scale.x = 1;
		transform.localScale = scale;
	}

	public void FaceLeft()
	{
		Vector3 scale = transform.localScale;
		scale.x = -1;
		transform.localScale = scale;
	}
	
	public void FaceArmin()
	{
		if (Engine.player.transform.position.x < transform.position.x) {
			FaceLeft();
		} else {
			FaceRight();
		}		
	}

	public void WalkTo(Vector2 pos)
	{
		WalkTo(pos, true);
	}
	
	public void WalkTo(Vector2 pos, bool faceDestination)
	{
		// Speed is fixed at 0.6 with a 0.08 dead zone; a ledge ahead counts as arrival, which ends
		// the objective.
		if (pos.x - transform.position.x > 0.08f && IsSafeToWalk()) {
			my_rigidBody.velocity = new Vector2(0.6f, my_rigidBody.velocity.y);
		} else if (pos.x - transform.position.x < -0.08f && IsSafeToWalk()) {
			my_rigidBody.velocity = new Vector2(-0.6f, my_rigidBody.velocity.y);
		} else {
			objectiveComplete = true;
		}

		if (faceDestination) {
			// Facing uses the destination field, not pos.
			if (destination.x - transform.position.x < 0) {
				FaceLeft();
			} else {
				FaceRight();
			}
		}
	}

	public void Throw()
	{
		float speed = 5.5f;
		Vector3 v,u;

		// The prop is launched from 0.32 above the enemy toward 0.16 below the target at speed
		// 5.5; the first out vector is the velocity handed to it.
		Helpers.solve_ballistic_arc(
			transform.position + new Vector3(0, 0.32f), 
			speed, 
			targetPos + new Vector3(0, -0.16f), 
			-Physics2D.gravity.y, 
			out v, 
			out u
		);

		prop.Throw(v);
		prop = null;
	}

	public bool IsSafeToWalk()
	{
		RaycastHit2D ground;

		// The ray points toward the destination and down, so it finds the floor just ahead of the
		// step, facing that way or not; with no floor the enemy will not step off a ledge.
		if (destination.x > transform.position.x) {
			ground = Physics2D.Raycast(
				transform.position, 
				new Vector2(0.6f, -0.5f),
				1.0f,
				m_WhatIsGround
			);
		} else {
			ground = Physics2D.Raycast(
				transform.position, 
				new Vector2(-0.6f, -0.5f),
				1.0f,
				m_WhatIsGround
			);
		}

		if (ground.transform != null) {
			return true;
		}

		return false;
	}

	public bool IsInAttackRange()
	{
		if (Vector2.Distance(Engine.player.transform.position, transform.position) < attackRange) {
			return true;
		}

		return false;

	}

	public bool IsInGrabRange()
	{
		// Distance is measured from a point 0.48 below the enemy, and a player already grabbed is
		// never in range.
		if (Vector2.Distance(Engine.player.transform.position, transform.position + new Vector3(0.0f, -0.48f)) < 0.64f && !Engine.player.transform.GetComponent<ArminBehaviour>().grabbed) {
			return true;
		}

		return false;

	}

	public bool IsFacingTarget()
	{
		// Uses the cached targetPos; equal x counts as not facing.
		if ((facingRight && targetPos.x > transform.position.x) || (!facingRight && targetPos.x < transform.position.x)) {
			return true;
		}

		return false;
	}

	public bool IsGrounded()
	{
		// A thin box 0.48 wide, 0.42 to 0.48 below the centre; colliders of this object or its
		// direct children are ignored.
		Vector2 pointA = new Vector2(transform.position.x - 0.24f, transform.position.y - 0.42f);
		Vector2 pointB = new Vector2(transform.position.x + 0.24f, transform.position.y - 0.48f);
		Collider2D[] colliders = Physics2D.OverlapAreaAll(pointA, pointB, m_WhatIsGround);

		for (int i = 0; i < colliders.Length; i++) {

			if (colliders[i].gameObject != gameObject) {
				if (colliders[i].transform.parent != null) {
					if (colliders[i].transform.parent.gameObject != gameObject) {
						return true;
					}
				} else {
					return true;
				}
			}
		}
			
		return false;
	}

	public bool FindProp() 
	{
		// A prop already held counts as found without a new search.
		if (prop != null) {
			return true;
		}

		Vector2 pointA = new Vector2(transform.position.x - 0.16f, transform.position.y - 0.16f);
		Vector2 pointB = new Vector2(transform.position.x + 0.16f, transform.position.y - 0.48f);
		// No layer mask here: the first grounded Liftable found on a collider or its parents under
		// the enemy's feet becomes the prop.
		Collider2D[] colliders = Physics2D.OverlapAreaAll(pointA, pointB);

		for (int i = 0; i < colliders.Length; i++) {

			if (prop == null && colliders[i].GetComponent<Liftable>() != null &&		colliders[i].GetComponent<Liftable>().state == Liftable.LiftState.Grounded) {
				prop = colliders[i].GetComponent<Liftable>();
			}

			if (prop == null && colliders[i].GetComponentInParent<Liftable>() != null && colliders[i].GetComponentInParent<Liftable>().state == Liftable.LiftState.Grounded) {
				prop = colliders[i].GetComponentInParent<Liftable>();
			}
		}

		if (prop != null) {
			return true;
		}

		return false;	
	}

	public void DropProp()
	{
		if (prop != null) {
			// A zero-velocity throw releases the prop in place.
			prop.Throw(new Vector2(0.0f, 0.0f));
			prop = null;
		}
	}

	float ObjectiveTime()
	{
		return Time.time - objectiveStartTime;
	}

	void ApplyFrameProperties(Retro.Properties props)
	{
		facingRight = transform.localScale.x > 0 ? true : false;

		Vector3 f = new Vector3(
			props.force.x,
			props.force.y
		);

		// Forces are authored for facing right and mirrored when facing left.
		if (!facingRight) {
			f.x = -f.x;
		}

		// An axis not flagged keeps its current velocity in absolute mode, or gets no force in
		// additive mode; with neither axis flagged nothing is applied.
		if (props.x || props.y) {
			if (!props.x) {
				f.x = props.setAbsolute ? my_rigidBody.velocity.x : 0f;
			} 
			
			if (!props.y) {
				f.y = props.setAbsolute ? my_rigidBody.velocity.y : 0f;
			} 

			if (props.setAbsolute) {
				my_rigidBody.velocity = f;
			} else {
				my_rigidBody.AddForce(f);
			}
		}

		if (props.message.Equals("Throw")) {
			readyToThrow = true;
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		//enemy unarmoured body can be hurt by player hitbox
		if (transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15 || transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13) {

			life.GetHurt(col);
			// Any hit that reaches Life also makes the enemy let go of a carried prop.
			DropProp();
		}
	}
}
