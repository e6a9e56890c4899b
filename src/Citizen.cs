/*
 * Drives a wandering townsfolk character with two states, Idle and Walk, stepped from FixedUpdate.
 * Idle mode stays idle after its first timer. Patrol picks random points within 1.5 of the start
 * x. Tour walks toward a point past one of the parent TouringBound's bounds. While the attached
 * SequencePlayer is playing, the citizen holds the idle animation and saves its state. When the
 * player stops, the saved state is re-entered with override.
 */
using System;
using Retro;
using UnityEngine;

public class Citizen : MonoBehaviour
{
	private void Start()
	{
		this.animator.Play(this.s_idle, this.animator.frameRate, true);
		this.startPosition = base.transform.position.x;
		// Jitters the movement rate by up to 0.4 either way, so walkers cover ground at slightly
		// different speeds. The animation still uses animator.frameRate.
		this.frameRate += UnityEngine.Random.Range(-0.4f, 0.4f);
		if (this.mode.Equals(Citizen.CitizenMode.Tour))
		{
			// Tour aims one unit past a randomly chosen bound, and the destination is never
			// re-chosen later in Tour mode.
			this.destination = ((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? (base.GetComponentInParent<TouringBound>().rightBound.transform.position.x + 1f) : (base.GetComponentInParent<TouringBound>().leftBound.transform.position.x - 1f));
			this.SetState(Citizen.CitizenState.Walk, true);
		}
		else
		{
			this.SetState(Citizen.CitizenState.Idle, true);
		}
		this.sequencePlayer = base.GetComponent<SequencePlayer>();
	}

	private void FixedUpdate()
	{
		// On the step the sequence ends, Act runs and then the saved state is re-entered with
		// override. This restarts its timer and animation, and in Patrol mode it rolls a new
		// destination.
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
				// The state is saved only on the first playing step, so later steps do not
				// overwrite it with the forced idle.
				this.oldState = this.state;
			}
		}
		this.sequencePlayerIsPlaying = this.sequencePlayer.isPlaying;
	}

	private void SetState(Citizen.CitizenState s)
	{
		this.SetState(s, false);
	}

	private void SetState(Citizen.CitizenState s, bool overRide)
	{
		// Re-entering the current state is ignored unless overRide is set. Any entry that is
		// accepted resets the state timer and objectiveComplete.
		if (this.state != s || overRide)
		{
			this.state = s;
			this.stateTime = Time.time;
			this.objectiveComplete = false;
			if (this.state.Equals(Citizen.CitizenState.Idle))
			{
				this.idleTime = UnityEngine.Random.Range(1.5f, 4.5f);
				this.animator.Play(this.s_idle, this.animator.frameRate, true);
				return;
			}
			if (this.state.Equals(Citizen.CitizenState.Walk))
			{
				if (!this.mode.Equals(Citizen.CitizenMode.Tour))
				{
					this.destination = this.startPosition + UnityEngine.Random.Range(-1.5f, 1.5f);
					// Keeps each walk at least 0.32 long. For example, with start 5 and current
					// 5.1, a roll of 5.2 is only 0.1 away, so it becomes 5.52 or 4.88.
					if (Mathf.Abs(this.destination - base.transform.position.x) < 0.32f)
					{
						this.destination += ((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? 0.32f : -0.32f);
					}
				}
				this.animator.Play(this.s_walk, this.animator.frameRate, true);
			}
		}
	}

	private void Act()
	{
		if (this.state.Equals(Citizen.CitizenState.Idle))
		{
			this.DoIdle();
			return;
		}
		if (this.state.Equals(Citizen.CitizenState.Walk))
		{
			this.DoWalk();
		}
	}

	private void DoIdle()
	{
		if (!this.objectiveComplete)
		{
			// Idle takes two steps: passing the timer sets objectiveComplete, and the next step
			// chooses the following state.
			if (Time.time - this.stateTime > this.idleTime)
			{
				this.objectiveComplete = true;
				return;
			}
		}
		else
		{
			// In Idle mode this re-entry is ignored by SetState, so the citizen stays idle from
			// then on without a new timer.
			if (this.mode.Equals(Citizen.CitizenMode.Idle))
			{
				this.SetState(Citizen.CitizenState.Idle);
				return;
			}
			this.SetState(Citizen.CitizenState.Walk);
		}
	}

	private void DoWalk()
	{
		// Being within 0.05 of the destination counts as arrived.
		if (Mathf.Abs(base.transform.position.x - this.destination) > 0.05f)
		{
			// sign is +1 or -1; at 8 fps and speed 1 a step moves 0.008.
			float sign = (base.transform.position.x - this.destination) / Mathf.Abs(base.transform.position.x - this.destination);
			base.transform.position -= new Vector3(sign * this.frameRate * 0.001f * this.speed, 0f);
			// A destination to the right gives sign < 0 and calls FaceLeft, which mirrors the
			// sprite with x scale -1.
			if (sign < 0f)
			{
				this.FaceLeft();
				return;
			}
			this.FaceRight();
			return;
		}
		else
		{
			this.SetState(Citizen.CitizenState.Idle);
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

	public TelnorixAnimator animator;

	public Sheet s_walk;

	public Sheet s_idle;

	private Citizen.CitizenState state;

	private Citizen.CitizenState oldState;

	public Citizen.CitizenMode mode;

	public float frameRate = 8f;

	public float speed = 1f;

	private float stateTime;

	private bool objectiveComplete;

	private float idleTime;

	private float destination;

	private float startPosition;

	private SequencePlayer sequencePlayer;

	private bool sequencePlayerIsPlaying;

	private enum CitizenState
	{
		Idle,
		Walk
	}

	public enum CitizenMode
	{
		Idle,
		Patrol,
		Tour
	}
}
