/*
 * Shows a bobbing interaction icon that queues itself with Engine while Armin is in its trigger
 * and passes interactions to receivers on this object or its parents with SendMessageUpwards.
 * Trigger sends "OnTrigger" with this prompt as argument; Execute sends "OnInteraction" with none.
 * OnTriggerStay2D sets lit and OnTriggerExit2D clears it. FixedUpdate moves vis one step per tick
 * toward 10 or 0 and, at those ends, plays the inflate-to-selected transition or the deflate
 * sheet. Alert and Refresh choose whether the exclamation or the ellipsis sheet is the selected
 * icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Prompt : MonoBehaviour, Interactable
{
	//Inherited
	/*
	 * bool CanInteract()
	 * void Execute()
	 * BoxCollider2D GetCollider()
	 * void SetInteractability(bool val)
	 * void Trigger()
	 * void TriggerOnCollision(bool b)
	 */

	private bool lit;
	/// <summary>
	/// Ranges 0 to 10; starting from 0 while lit, the icon brightens on the tenth physics tick.
	/// </summary>
	private int vis;

	public Retro.Sheet s_exclaim;
	public Retro.Sheet s_ellipsis;
	public Retro.Sheet s_selected;
	public Retro.Sheet s_inflate;
	public Retro.Sheet s_deflate;

	//====================================================================
	private bool interactability = true;

	//====================================================================
	//Prompt-specific attributes
	//====================================================================
	private bool triggerOnCollision;
	public float retriggerDelay = 5;

	//Start position
	private Vector3 init;

	private TelnorixAnimator reader;

	private Transform buttonPrompt;

	//====================================================================
	private void Start()
	{
		//=================================
		//Initialise attributes
		//=================================
		init = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);

		//Set default icon
		reader = GetComponent<TelnorixAnimator>();
		// Start resets the selected icon to the ellipsis, so an Alert made before Start does not
		// survive it.
		s_selected = s_ellipsis;

		buttonPrompt = transform.Find("ButtonPrompt");

		if (buttonPrompt != null)
		{
			// The hint sprite shows whichever key is configured as up.
			buttonPrompt.GetComponent<SpriteRenderer>().sprite = GameSystem.keyCodeToSpriteDictionary[InputConfig.config.upKey];
		}
	}

	//====================================================================

	private void FixedUpdate()
	{
		if(lit)
		{
			vis++;
		}
		else
		{
			vis--;
		}

		if(vis > 10)
		{
			vis = 10;
		}

		if(vis < 0)
		{
			vis = 0;
		}

		// Both ends are checked every tick, so Brighten and Dim are called again and again while
		// vis rests there; Dim skips a replay when the deflate sheet is already playing.
		if(vis == 0)
		{
			Dim();
		}
		if(vis == 10)
		{
			Brighten();
		}
	}

	private void Update()
	{
		// A sine of amplitude 0.01 around init.y, rounded to two decimals, so the height moves in
		// hundredths.
		transform.localPosition = new Vector3(init.x, (float)System.Math.Round(init.y + (Mathf.Sin(Time.time * 5) * 0.01f), 2), init.z);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (Engine.IsArmin(col) && CanInteract())
		{
			// On entry the prompt is queued without the IsInQueue check that OnTriggerStay2D
			// makes.
			Engine.QueueInteraction(this);
		}
	}

	private void OnTriggerStay2D(Collider2D col)
	{
		if (Engine.IsArmin(col) && CanInteract())
		{
			// The button hint is shown only for prompts the player triggers by hand that have one;
			// collision-triggered prompts never show it.
			if (!triggerOnCollision && buttonPrompt != null)
			{
				if (!Engine.armin.acting)
				{
					if (!buttonPrompt.gameObject.activeSelf)
					{
						buttonPrompt.gameObject.SetActive(true);
					}
				}
				else
				{
					buttonPrompt.gameObject.SetActive(false);
				}
			}

			lit = true;
			// Stay runs every physics step, so this check keeps the prompt from being queued more
			// than once.
			if (!Engine.IsInQueue(this))
			{
				Engine.QueueInteraction(this);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (Engine.IsArmin(col))
		{
			if (!triggerOnCollision && buttonPrompt != null)
			{
				buttonPrompt.gameObject.SetActive(false);
			}

			// Leaving unqueues the prompt and clears lit, and FixedUpdate then dims the icon once
			// vis reaches 0.
			Engine.RemoveInteractionFromQueue(this);
			lit = false;
		}
	}

	public void Trigger()
	{
		SendMessageUpwards("OnTrigger", this, SendMessageOptions.DontRequireReceiver);
	}

	public void Execute()
	{
		SendMessageUpwards("OnInteraction", SendMessageOptions.DontRequireReceiver);
	}

	public bool IsTriggeredOnCollision()
	{
		return triggerOnCollision;
	}

	public void TriggerOnCollision(bool b)
	{
		triggerOnCollision = b;
	}

	public BoxCollider2D GetCollider()
	{
		return GetComponent<BoxCollider2D>();
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void Refresh(bool important, bool triggerOnCollision_)
	{
		triggerOnCollision = triggerOnCollision_;
		Alert(important);

	}

	public void Alert(bool exclaim)
	{
		if(exclaim)
		{
			s_selected = s_exclaim;
		}
		else
		{
			s_selected = s_ellipsis;
		}
	}



	public void Brighten()
	{
		reader.PlayTransition(s_inflate, 20, s_selected, 12, true);
	}

	public void Dim()
	{
		if (reader.mySheet != s_deflate)
		{
			reader.Play(s_deflate, 20);
		}
	}

	public void Hide()
	{

	}


	//====================================================================

	public bool CanInteract()
	{
		return interactability;
	}

	public void SetInteractability(bool val)
	{
		// Turning a collision-triggered prompt back on waits retriggerDelay seconds (5 by
		// default), so it cannot fire again at once while the player is still inside; turning it
		// off meanwhile cancels that wait.
		if(val == true && triggerOnCollision) { StartCoroutine(DelayInteractability()); }
		else { StopAllCoroutines(); interactability = val; }
	}

	/// <summary>
	/// Started only by SetInteractability; any call that turns interactability off stops it with
	/// StopAllCoroutines before it can finish.
	/// </summary>
	private System.Collections.IEnumerator DelayInteractability()
	{
		yield return new WaitForSeconds(retriggerDelay);
		interactability = true;
	}
}
