/*
 * Holds three sheets and an animator as public fields; Start and Update do nothing.
 */
using Retro;
using UnityEngine;

public class FloatingBook : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public Sheet fly;

	public Sheet pull_out;

	public Sheet put_away;

	public TelnorixAnimator animator;
}
