/*
 * Drives a dog character with the same Idle/Walk state machine and sequence-pause handling as the
 * townsfolk, but using 2D positions. It adds a PatrolPoints mode that walks a chain of points from
 * a PatrolPointsHandler. StartRunToTavern and EndRunToTavern move the camera's focus to the dog
 * and back to Armin.
 */
using System;
using Retro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Doggo : MonoBehaviour
{
	private void Start()
	{
		// In the 03_c04_Tavern scene, the dog is hidden unless the commotion flag is set and
		// returnToTavern is not. Other scenes are not affected by this check.
		if (!GameSystem.data.CheckQuestFlag(this.commotionFlag) || GameSystem.data.CheckQuestFlag(this.returnToTavern))
		{
			if (SceneManager.GetActiveScene().name.Equals("03_c04_Tavern"))
			{
				base.gameObject.SetActive(false);
			}
		}
		this.animator.Play(this.s_idle, this.animator.frameRate, true);
		this.startPosition = base.transform.position;
		if (this.mode.Equals(Doggo.DoggoMode.Tour))
		{
			// As Citizen, tour targets one unit beyond a bound, so the dog crosses it and wraps.
			this.destination = ((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? (base.GetComponentInParent<TouringBound>().rightBound.transform.position + Vector3.right) : (base.GetComponentInParent<TouringBound>().leftBound.transform.position - Vector3.right));
			this.SetState(Doggo.DoggoState.Walk, true);
		}
		else
		{
			this.SetState(Doggo.DoggoState.Idle, true);
		}
		// The SequencePlayer is fetched after the SetState calls above, and SetState does not use
		// it.
		this.sequencePlayer = base.GetComponent<SequencePlayer>();
	}

	private void FixedUpdate()
	{
		// While a sequence plays, the dog holds idle and saves its state on the first playing
		// step. When the sequence ends, that state is re-entered with override, as in the
		// townsfolk logic.
		if (!this.sequencePlayer.isPlaying)
		{
			this.Act();
			if (this.sequencePlayerIsPlaying)
			{
				this.SetState(this.oldState, true);
			}
		}
		else
		{
			this.animator.Play(this.s_idle, this.animator.frameRate, true);
			if (!this.sequencePlayerIsPlaying)
			{
				this.oldState = this.state;
			}
		}
		this.sequencePlayerIsPlaying = this.sequencePlayer.isPlaying;
	}

	private void SetState(Doggo.DoggoState s)
	{
		this.SetState(s, false);
	}

	private void SetState(Doggo.DoggoState s, bool overRide)
	{
		if (this.state != s || overRide)
		{
			this.state = s;
			this.stateTime = Time.time;
			this.objectiveComplete = false;
			switch (s)
			{
			case Doggo.DoggoState.Idle:
				this.idleTime = UnityEngine.Random.Range(1.5f, 4.5f);
				this.animator.Play(this.s_idle, this.animator.frameRate, true);
				return;
			case Doggo.DoggoState.Walk:
			{
				// Tour and Idle keep the current destination. Patrol picks a random x offset
				// around the start position, and PatrolPoints takes the next point.
				if (this.mode != Doggo.DoggoMode.Tour && this.mode != Doggo.DoggoMode.Idle)
				{
					if (this.mode == Doggo.DoggoMode.Patrol)
					{
						this.destination = this.startPosition + new Vector2(UnityEngine.Random.Range(-1.5f, 1.5f), 0f);
						// With start (5,0) and current (5.1,0), a roll of +0.2 gives (5.2,0),
						// which is 0.1 away, so it is pushed to (5.52,0) or (4.88,0).
						if (Vector2.Distance(this.destination, base.transform.position) < 0.32f)
						{
							this.destination += new Vector2((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? 0.32f : -0.32f, 0f);
						}
					}
					else if (this.mode == Doggo.DoggoMode.PatrolPoints)
					{
						// The handler advances before the point is read, so each walk leg goes to
						// the point after the previous one.
						this.patrolPoints.AdvanceNextPoint();
						this.destination = this.patrolPoints.GetCurrentPoint().position;
					}
				}
				this.animator.Play(this.s_walk, this.animator.frameRate, true);
				return;
			}
			default:
				return;
			}
		}
	}

	private void Act()
	{
		if (this.state.Equals(Doggo.DoggoState.Idle))
		{
			this.DoIdle();
			return;
		}
		if (this.state.Equals(Doggo.DoggoState.Walk))
		{
			this.DoWalk();
		}
	}

	private void DoIdle()
	{
		if (!this.objectiveComplete)
		{
			// In PatrolPoints mode idle ends early once the dog is within tolerance of the patrol
			// target.
			if (Time.time - this.stateTime > this.idleTime || (this.mode == Doggo.DoggoMode.PatrolPoints && Vector2.Distance(this.patrolPoints.target.position, base.transform.position) < this.tolerance))
			{
				this.objectiveComplete = true;
				return;
			}
		}
		else
		{
			if (this.mode.Equals(Doggo.DoggoMode.Idle))
			{
				this.SetState(Doggo.DoggoState.Idle);
				return;
			}
			this.SetState(Doggo.DoggoState.Walk);
		}
	}

	private void DoWalk()
	{
		// The dog moves 0.02 × speed per fixed step along the normalized direction and stops once
		// within 0.05.
		if (Vector2.Distance(base.transform.position, this.destination) > 0.05f)
		{
			Vector2 direction = (this.destination - (Vector2)base.transform.position).normalized;
			base.transform.position += (Vector3)direction * 0.02f * this.speed;
			// Moving right calls FaceLeft (x scale -1). Purely vertical movement, with x equal to
			// 0, faces right.
			if (direction.x > 0f)
			{
				this.FaceLeft();
				return;
			}
			this.FaceRight();
			return;
		}
		else
		{
			this.SetState(Doggo.DoggoState.Idle);
		}
	}

	private void FaceRight()
	{
		base.transform.localScale = new Vector3(1f, 1f);
	}

	private void FaceLeft()
	{
		base.transform.localScale = new Vector3(-1f, 1f);
	}

	public void OnTrigger()
	{
	}

	public void StartRunToTavern()
	{
		// Teleports the dog to the first patrol point. The overridden Walk then advances the
		// handler and walks toward the next point, while the camera follows the dog.
		base.transform.position = this.patrolPoints.points[0].position;
		this.mode = Doggo.DoggoMode.PatrolPoints;
		this.SetState(Doggo.DoggoState.Walk, true);
		// Uses the first Camera that FindObjectOfType returns, which must carry a CameraScript.
		UnityEngine.Object.FindObjectOfType<Camera>().GetComponent<CameraScript>().focus = base.transform;
	}

	public void EndRunToTavern()
	{
		UnityEngine.Object.FindObjectOfType<Camera>().GetComponent<CameraScript>().focus = Engine.armin.transform;
	}

	public TelnorixAnimator animator;

	public Sheet s_walk;

	public Sheet s_idle;

	private Doggo.DoggoState state;

	private Doggo.DoggoState oldState;

	public Doggo.DoggoMode mode;

	public PatrolPointsHandler patrolPoints;

	public float speed = 1f;

	private float stateTime;

	private bool objectiveComplete;

	private float idleTime;

	private Vector2 destination;

	private Vector2 startPosition;

	public float tolerance;

	private SequencePlayer sequencePlayer;

	private bool sequencePlayerIsPlaying;

	public QuestFlag commotionFlag;

	public QuestFlag returnToTavern;

	private enum DoggoState
	{
		Idle,
		Walk
	}

	public enum DoggoMode
	{
		Idle,
		Patrol,
		Tour,
		PatrolPoints
	}
}
