using System;
using System.Collections.Generic;
using UnityEngine;

//detect if armin is on top or on the bottom
//set ysort to ignore armin
//play "step up" or "step down" depending on motion
public class Stairs : MonoBehaviour
{
	//====================================================================
	//DIRTY
	private int arminCounter;
	private int oldArminCounter;
	private Collider2D colly;

	//List of game objects when entering or exiting. PlayerPhysics, Stairs 
	private List<GameObject> parameters;
	//====================================================================
	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Runs after the trigger callbacks so several enters and exits in one step count as one net
	/// change.
	/// </summary>
	private void LateUpdate()
	{
		if (oldArminCounter == 0 && arminCounter > 0)
		{
			Engine.player.GetComponent<ArminBehaviour>().OnStairsEnter(parameters);
		}
		else if (oldArminCounter > 0 && arminCounter == 0)
		{
			// parameters is kept from the last enter, so parameters[0] is the physics object that
			// entered.
			Engine.player.GetComponent<ArminBehaviour>().OnStairsExit(parameters[0]);
		}

		oldArminCounter = arminCounter;
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (Engine.IsArmin(col))
		{
			// Only the player's child named "Physics" counts; other player colliders would throw
			// off the counter.
			if (col.name.Equals("Physics"))
			{
				parameters = new List<GameObject>();
				parameters.Add(col.gameObject);
				parameters.Add(this.gameObject);

				arminCounter += 1;
			}
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (Engine.IsArmin(col))
		{
			if (col.name.Equals("Physics"))
			{
				arminCounter -= 1;
			}
		}
	}
}
