/*
 * Drives a flying enemy through a small state machine kept in myState. It waits hidden until a
 * raycast toward the player, cast only while it faces the player, reaches the player. Then it
 * flies, and FixedUpdate moves it with a wobble plus a slow pull toward a point just above the
 * player. A hit puts it in Hurt until the hit animation stops, then it flies again; Cast pushes it
 * as a dynamic body toward the player until it is within one unit. Death is deferred: PrepareToDie
 * stamps dieTime, the next Update calls Die, and the object stays disabled until Respawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Bookmoth : MonoBehaviour
{
	public enum MothState {Wait, Fly, Attack, Hurt, Cast};

	/// <summary>
	/// Starts as Wait, the enum's first value, which is why Respawn needs overRide to re-enter
	/// Wait.
	/// </summary>
	private MothState myState;

	// Sheets
	public Retro.Sheet s_hide, s_appear, s_fly, s_cast;


	private Transform initial;
	private TelnorixAnimator reader;
	private Rigidbody2D body;

	private bool facingRight;
	private Vector2 destination;
	private int objectiveStartFrame;
	private Vector3 targetPos;

	private bool dying;
	private float dieTime;

	/// <summary>
	/// Time the current state began; SetState backdates it for Fly to choose the wobble phase used
	/// in FixedUpdate.
	/// </summary>
	private float stateTime;

	private Life myLife;
	/// <summary>
	/// Position at the end of the last Update; FixedUpdate compares against it to choose a facing.
	/// </summary>
	private Vector3 lastPos;
	
	public void Start ()
	{
		body = transform.GetComponent<Rigidbody2D>();
		reader = transform.GetComponent<TelnorixAnimator>();
		reader.Play(s_hide, 8f, true);
		dying = false;
		dieTime = 0f;
		myLife = GetComponent<Life>();
		myLife.health = myLife.maxHealth;
		myLife.dying = false;
		// A negative x scale means facing left, matching the ±1 that FaceRight and FaceLeft write.
		facingRight = transform.localScale.x < 0 ? false : true;
	}

	void OnEnable()
	{
		// Also runs when Respawn reactivates the object, before Respawn refills health and energy.
		GetComponent<Life>().Revive();
	}

	private void Update ()
	{
		if(!dying)
		{
			// Look is what refreshes targetPos, so in Hurt and Attack the target stays where it
			// was last seen.
			if(!myState.Equals(MothState.Hurt) && !myState.Equals(MothState.Attack))
			{
				Look();
			}

			// Act is held while the animator is paused or the game is frozen at time scale zero.
			if(!reader.paused && Time.timeScale != 0f)
			{
				Act();
			}

			// dieTime is nonzero only after PrepareToDie, so the death runs in the next Update
			// that reaches this check.
			if(dieTime != 0f)
			{
				Die ();
			}
		}
		lastPos = transform.position;
	}

	void FixedUpdate()
	{
		// This movement depends only on the fly sheet playing, not on myState.
		if (reader.IsPlayingSheet(s_fly))
		{
			// Adds a wobble each fixed step of up to 0.05 sideways and 0.02 vertically, the
			// vertical wave at twice the frequency, phased by stateTime.
			transform.position = transform.position + new Vector3(Mathf.Sin((Time.time - stateTime) * 4) * 0.05f, Mathf.Cos((Time.time - stateTime) * 8) * 0.02f);
			// Then closes 1% of the gap to a point 0.15 above the player; with a 2 unit gap the
			// step is 0.02, so the approach slows as it nears.
			transform.position = transform.position + (Engine.player.transform.position + Vector3.up * 0.15f - transform.position) * 0.01f;

			// No horizontal movement since the last Update counts as leftward.
			if (transform.position.x - lastPos.x > 0)
			{
				FaceRight();
			}
			else
			{
				FaceLeft();
			}
		}
	}

	public void Look()
	{
		targetPos = Engine.player.transform.position;
		RaycastHit2D look;
		// Only colliders on layer 12 can stop the ray, so the player is seen only when on that
		// layer and unblocked by anything else on it.
		int mask = 1 << 12;
		if (myState.Equals(MothState.Wait))
		{
			// While waiting it sees only forward, out to 1.96 units; in flight the range is 3.12
			// in any direction.
			if ((facingRight && targetPos.x > transform.position.x) || (!facingRight && targetPos.x < transform.position.x))
			{
				look = Physics2D.Raycast(transform.position, targetPos - transform.position, 1.96f, mask);
			}
			else
			{
				return;
			}
		}
		else if (myState.Equals(MothState.Fly))
		{
			look = Physics2D.Raycast(transform.position, targetPos - transform.position, 3.12f, mask);
		}
		else
		{
			return;
		}
		if (look.transform != null)
		{
			if (look.transform == Engine.player.transform)
			{
				SetState (MothState.Fly);
			}
		}

	}

	public void Act()
	{
		if (myState.Equals(MothState.Wait))
		{
			DoWait();
		}
		else if (myState.Equals(MothState.Fly))
		{
			DoFly();
		}
		else if (myState.Equals(MothState.Cast))
		{
			DoCast();
		}
		else if (myState.Equals(MothState.Hurt))
		{
			DoHurt();
		}
	}

	public void SetState(MothState newState)
	{
		SetState (newState, false);
	}

	public void SetState(MothState newState, bool overRide)
	{
		// Re-requesting the current state does nothing unless overRide is set, in which case the
		// branch runs again and stateTime is reset.
		if (!newState.Equals (myState) || overRide) {
			if (newState.Equals (MothState.Wait)) {
				myState = MothState.Wait;
			} else if (newState.Equals (MothState.Fly)) {
				// Coming out of Wait it plays the appear sheet into the fly sheet; otherwise it
				// goes straight to flying. Kinematic with zero velocity leaves FixedUpdate's
				// position writes as the only motion.
				if(myState.Equals(MothState.Wait))
				{
					reader.PlayTransition (s_appear, 16f, s_fly, 16f);
				}
				else
				{
					reader.Play (s_fly, 16f, true);
				}
				body.bodyType = RigidbodyType2D.Kinematic;
				body.velocity = Vector3.zero;
				myState = MothState.Fly;
			} else if (newState.Equals (MothState.Cast)) {
				// Cast returns motion to physics without gravity, launching at 3 units per second
				// toward a point 0.045 below the player.
				body.bodyType = RigidbodyType2D.Dynamic;
				body.gravityScale = 0f;
				body.velocity = Vector3.Normalize (Engine.player.transform.position + new Vector3 (0f, -0.045f) - transform.position) * 3f;
				myState = MothState.Cast;
			} else if (newState.Equals (MothState.Hurt)) {
				myState = MothState.Hurt;
			}
		
			stateTime = Time.time;
			if(myState.Equals(MothState.Fly))
			{
				// Backdating picks the phase so the first sideways nudge points at the player:
				// from the right sin(4) is about -0.76, pushing left; from the left sin(7.2) is
				// about 0.79, pushing right.
				if(transform.position.x > Engine.player.transform.position.x)
				{
					stateTime = Time.time - 1f;
				}
				else
				{
					stateTime = Time.time - 1.8f;
				}
			}
		}
	}

	public void TakeDamage(BoxCollider2D col)
	{
		// Turns toward the hitting collider before the appear sheet plays as the hit reaction.
		if(col.transform.position.x > transform.position.x)
		{
			FaceRight();
		}
		else
		{
			FaceLeft();
		}
		reader.Play(s_appear, 8f, false, true);
		SetState (MothState.Hurt);
	}

	public void PrepareToDie()
	{
		dieTime = Time.time;
	}

	public void Die()
	{
		// Setting dying first stops Update from calling Look, Act or Die again.
		dying = true;
		transform.GetComponent<Rigidbody2D>().isKinematic = true;

		GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 10);

		// Coins drop only when the named object is absent from the scene.
		if (GameObject.Find("Harriette") == null)
		{
			GameObject.Find("GameEngine").GetComponent<Engine>().DropCoins(transform.gameObject, 3);
		}
		gameObject.SetActive(false);
	}

	private IEnumerator DestroyThis()
	{
		yield return new WaitForSeconds(0.125f);
		gameObject.SetActive(false);
		GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 10);
	}

	public void Respawn()
	{
		gameObject.SetActive(true);
		dying = false;
		dieTime = 0f;
		// Forces Wait even if already current, also resetting stateTime.
		SetState(MothState.Wait, true);
		reader.Play(s_hide, 8f, true);
		Life l = GetComponent<Life>();
		l.health = l.maxHealth;
		l.energy = l.maxEnergy;
	}
	
	public void DoWait()
	{
		reader.Play(s_hide, 8f, true);
	}

	public void DoFly()
	{
	}

	public void DoAttack()
	{
	}

	public void DoHurt()
	{
		// The hurt lasts as long as the sheet TakeDamage plays, then the moth flies on.
		if (!reader.IsPlaying())
		{
			SetState (MothState.Fly);
		}
	}

	public void DoCast()
	{
		reader.Play(s_cast, true);
		// Each Act pushes with force 8 toward the point below the player, then caps speed at 5.
		body.AddForce(Vector3.Normalize(Engine.player.transform.position + new Vector3(0f, -0.045f) - transform.position) * 8f);
		body.velocity = Vector2.ClampMagnitude(body.velocity, 5f);

		// Measured to targetPos, which Look refreshes every frame while casting.
		if (GetDistanceToArmin() < 1f)
		{
			SetState (MothState.Fly);
		}
	}

	public void FaceRight()
	{
		Vector3 scale = transform.localScale;
		facingRight = true;
		scale.x = 1;
		transform.localScale = scale;
	}

	public void FaceLeft()
	{
		Vector3 scale = transform.localScale;
		facingRight = false;
		scale.x = -1;
		transform.localScale = scale;
	}

	public void WalkTo(Vector2 pos)
	{
		// Within 0.08 of the target, or with no ground ahead, velocity is left as it is; otherwise
		// it walks at 0.6, keeping vertical speed.
		if(pos.x - transform.position.x > 0.08f && IsSafeToWalk ())
		{
			body.velocity = new Vector2(0.6f, body.velocity.y);
		}
		else if(pos.x - transform.position.x < -0.08f && IsSafeToWalk ())
		{
			body.velocity = new Vector2(-0.6f, body.velocity.y);
		}
	}

	public bool IsSafeToWalk()
	{
		int mask = 1 << 11;
		RaycastHit2D safe;
		if (facingRight)
		{
				// Casts 0.32 units diagonally down and forward from 0.36 below the centre, against
				// layer 11 only; a hit means ground ahead.
				safe = Physics2D.Raycast(transform.position - new Vector3(0f, 0.36f), new Vector2(0.5f, -0.5f), 0.32f, mask);
		}
		else 
		{
				safe = Physics2D.Raycast(transform.position - new Vector3(0f, 0.36f), new Vector2(-0.5f, -0.5f), 0.32f, mask);
		}
		
		if (safe.transform != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool IsInAttackRange()
	{
		if (Vector2.Distance(Engine.player.transform.position, transform.position) < 1.25f)
		{
			return true;
		}
		return false;
	}

	public bool IsFacingTarget()
	{
		if ((facingRight && targetPos.x > transform.position.x) || (!facingRight && targetPos.x < transform.position.x))
		{
			return true;
		}
		return false;
		
	}
	
	private float GetDistanceToArmin()
	{
		return Vector2.Distance(transform.position, targetPos);
	}
	
	private void ApplyFrameProperties(Retro.Properties props)
	{
		Vector3 force = new Vector3(props.force.x, props.force.y);

		// Force is authored facing right and mirrored when facing left.
		if(!facingRight)
		{
			force.x = -force.x;
		}
		
		// With neither axis flagged nothing changes. An unflagged axis keeps its velocity in
		// absolute mode and is zeroed for AddForce: force (2,3), only x flagged, facing left, not
		// absolute, adds (-2,0).
		if(props.x || props.y)
		{
			if(!props.x)
			{
				force.x = props.setAbsolute ? body.velocity.x : 0f;
			}
			
			if(!props.y)
			{
				force.y = props.setAbsolute ? body.velocity.y : 0f;
			}
			if(props.setAbsolute)
			{
				body.velocity = force;
			}
			else
			{
				body.AddForce(force);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Damage is taken only for these pairs: self on layer 12 touched by 15, or self on 14
		// touched by 13.
		if ((transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) || (transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13))
		{
			gameObject.GetComponent<Life>().GetHurt(col);
		}
	}

	public void HitConfirm()
	{
	}


}
