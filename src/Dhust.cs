/*
 * Runs a ground enemy through Spawn, Idle, Slash and Hurt, each tied to an animation sheet. In
 * Idle it faces the player, creeps toward them in FixedUpdate and starts a Slash within 0.32
 * units. Spawn, Slash and Hurt return to Idle in two steps: the first Act after their sheet stops
 * sets objectiveComplete, and the next Act changes state. Hits alternate two hurt sheets, and a
 * hit landing while the second plays removes the enemy.
 */
using UnityEngine;
using System;

public class Dhust : MonoBehaviour
{
	public enum DhustState {Spawn, Idle, Slash, Hurt};

	private DhustState myState;

	public AudioClip hurt;

	public Retro.Sheet s_idle, s_spawn, s_slash, s_hurt1, s_hurt2;

	private bool objectiveComplete;
	private bool facingRight;

	private Rigidbody2D body;
	private TelnorixAnimator reader;
	private Transform armin;

	public void Start ()
	{
		body = GetComponent<Rigidbody2D>();
		reader = GetComponent<TelnorixAnimator>();
		// myState defaults to Spawn, the enum's first value, so without the override this call
		// would be ignored.
		SetState(DhustState.Spawn, true);
		armin = Engine.player.transform;
		FaceArmin();
	}

	// Update is called once per frame
	private void Update ()
	{
		// A positive x scale means facing left here, since FaceLeft writes 1 and FaceRight writes
		// -1.
		facingRight = transform.localScale.x > 0 ? false : true;
		Look ();

		if(Time.timeScale != 0f)
		{
			Act();
		}
	}

	private void FixedUpdate()
	{
		if (myState.Equals(DhustState.Idle))
		{
			// Creeps only while the idle sheet itself plays and the player is more than 0.16 away,
			// passing Helpers.Step a step of 1/60.
			if (reader.mySheet == s_idle && GetDistanceFromArmin() > 0.16f)
			{
				Vector2 position = transform.position;
				position.x = Helpers.Step(position.x, armin.position.x, 1f / 60f, 1);
				transform.position = position;
			}
		}
	}

	public void SetState(DhustState state)
	{
		SetState (state, false);
	}


	public void SetState(DhustState state, bool overRide)
	{
	
		if(!myState.Equals(state) || overRide)
		{
			// Clearing objectiveComplete means the new sheet's finish is detected afresh.
			objectiveComplete = false;

			if (state.Equals(DhustState.Spawn))
			{
				myState = DhustState.Spawn;
				reader.Play(s_spawn, 10f, false);
			}
			else if (state.Equals(DhustState.Idle))
			{
				myState = DhustState.Idle;
				reader.Play(s_idle, true);
			}
			else if (state.Equals(DhustState.Slash))
			{
				myState = DhustState.Slash;
				reader.Play(s_slash, false);
			}
			else if (state.Equals(DhustState.Hurt))
			{
				myState = DhustState.Hurt;
				// A hit during the first hurt sheet plays the second; otherwise the first plays.
				if (!reader.IsPlayingSheet(s_hurt1))
				{
					reader.Play(s_hurt1, 6f, false);
				}
				else
				{
					reader.Play(s_hurt2, 6f, false);
				}
			}
			objectiveComplete = false;
		}
	}

	private void Look()
	{
		if (myState.Equals(DhustState.Idle))
		{
			FaceArmin();
			// Distance is measured in 2D, so vertical separation also counts toward the 0.32
			// threshold.
			if (GetDistanceFromArmin() < 0.32f)
			{
				SetState(DhustState.Slash);
			}
		}
	}

	private void Act()
	{
		if (myState.Equals(DhustState.Spawn))
		{
			DoSpawn();
		}
		else if (myState.Equals(DhustState.Idle))
		{
			DoIdle();
		}
		else if (myState.Equals(DhustState.Slash))
		{
			DoSlash();
		}
		else if (myState.Equals(DhustState.Hurt))
		{
			DoHurt();
		}
	}

	private float GetDistanceFromArmin()
	{
		return Vector2.Distance(transform.position, armin.position);
	}

	private void DoSpawn()
	{
		if (objectiveComplete)
		{
			SetState(DhustState.Idle);
		}
		else
		{
			// Requiring the spawn sheet keeps a stopped sheet of another kind from completing the
			// spawn.
			if (!reader.IsPlaying() && reader.GetSheet() == s_spawn)
			{
				objectiveComplete = true;
			}
		}
	}

	private void DoIdle()
	{

	}

	private void DoSlash()
	{
		if (objectiveComplete)
		{
			SetState(DhustState.Idle);
		}
		else
		{
			if (!reader.IsPlaying() && reader.GetSheet() == s_slash)
			{
				objectiveComplete = true;
			}
		}
	}

	private void DoHurt()
	{
		if (objectiveComplete)
		{
			SetState(DhustState.Idle);
		}
		else
		{
			if (!reader.IsPlaying())
			{
				// Either hurt sheet finishing ends Hurt.
				if (reader.GetSheet() == s_hurt1 || reader.GetSheet() == s_hurt2)
				{
					objectiveComplete = true;
				}
			}
		}
	}

	private void Flip()
	{
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;
	}

	private void FaceLeft()
	{
		Vector3 scale = transform.localScale;
		scale.x = 1;
		transform.localScale = scale;
	}

	private void FaceRight()
	{
		Vector3 scale = transform.localScale;
		scale.x = -1;
		transform.localScale = scale;
	}

	private void FaceArmin()
	{
		if(armin.position.x > transform.position.x)
		{
			FaceRight();
		}
		else
		{
			FaceLeft();
		}
	}

	public void ApplyFrameProperties(Retro.Properties props)
	{
		Vector3 force = new Vector3(props.force.x, props.force.y);
		
		if(!facingRight)
		{
			force.x = -force.x;
		}
		

		
		if(props.x || props.y)
		{
			if(!props.x)
			{
				// An unflagged axis is filled from the current velocity whether or not setAbsolute
				// is set.
				force.x = body.velocity.x;
			}
			
			if(!props.y)
			{
				force.y = body.velocity.y;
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

	private void TakeDamage(BoxCollider2D col)
	{
		if(col.transform.position.x > transform.position.x)
		{
			FaceRight();
		}
		else
		{
			FaceLeft();
		}

		if(col.transform.position.x > transform.position.x)
		{
			FaceRight();
		}
		else
		{
			FaceLeft();
		}

		// A hit while the second hurt sheet plays ends the enemy through ExplodeIntoScene and
		// deactivation; otherwise Hurt is re-entered with the override so each hit restarts a hurt
		// sheet.
		if (reader.IsPlayingSheet(s_hurt2))
		{
			transform.GetComponent<Rigidbody2D>().isKinematic = true;
			GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 10);
			gameObject.SetActive(false);
		}
		else
		{
			SetState(DhustState.Hurt, true);
		}

	}

	void HitConfirm()
	{
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if ((transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) || (transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13))
		{
			gameObject.GetComponent<Life>().GetHurt(col);
			// Plays the hurt clip at 0.75 volume on each qualifying contact, after Life.GetHurt.
			Engine.SFXSource1.PlayOneShot(hurt, 0.75f);
		}
	}


}
