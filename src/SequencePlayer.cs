/*
 * Plays scripted event sequences attached to this object. CheckSequences makes current the last
 * sequence in the list whose required quest flag is met. Play starts from a player collision, an
 * Interactable trigger or a direct BeginSequence call. While isPlaying, LateUpdate passes the
 * current event to a handler for its kind, and each handler decides when GoToNext moves index on.
 * GoToNext prepares animation and popup events as they become current; past the last event it
 * calls EndSequence, which releases the engine and interactable, may load a scene and sets the
 * given quest flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SequencePlayer : MonoBehaviour
{
	public List<EventSequence> sequences;

	public EventSequence currentSequence, oldSequence;
	public GameEvent currentEvent;
	public TelnorixAnimator currentActor;
	
	public bool isPlaying;
	public int index;
	public int triggerCount;
	private bool triggerOnCollision;
	
	public PopupText popupText;

	private bool important;

	private float currentEventTime;

	private DialogueEngine dialogue;
	private List<TelnorixAnimator> actors;
	private Interactable[] interactables;
	private Interactable currentInteractable;

	// Use this for initialization
	public void Start ()
	{
		triggerCount = 0;

		dialogue = GameObject.Find("GameText").GetComponent<DialogueEngine>();
		// Interactables on this object and its children go into one array that UpdatePrompt
		// refreshes.
		Interactable[] toGet = GetComponents<Interactable>();
		Interactable[] secondaryToGet = GetComponentsInChildren<Interactable>();
		interactables = new Interactable[toGet.Length + secondaryToGet.Length];
		toGet.CopyTo(interactables, 0);
		secondaryToGet.CopyTo(interactables, toGet.Length);

		CheckSequences();
		
		// The first sequence is current only when CheckSequences found none allowed.
		if (currentSequence == null && sequences.Count > 0)
		{
			currentSequence = sequences[0];
		}
	}

	void LateUpdate()
	{
		if (isPlaying)
		{
			// Only the current event is handled, and an event of a kind outside this chain is
			// never advanced from here.
			if (currentEvent.kind.Equals(GameEvent.EventKind.Animation))
			{
				UpdateAnimation();
			}
			else if (currentEvent.kind.Equals(GameEvent.EventKind.Dialogue))
			{
				UpdateDialogue();
			}
			else if (currentEvent.kind.Equals(GameEvent.EventKind.Sound))
			{
				UpdateSound();
			}
			else if (currentEvent.kind.Equals(GameEvent.EventKind.Automation))
			{
				UpdateAutomation();
			}
			else if (currentEvent.kind.Equals(GameEvent.EventKind.Message))
			{
				UpdateMessage();
			}
			else if (currentEvent.kind.Equals(GameEvent.EventKind.Popup))
			{
				UpdatePopup();
			}
		}
	}


	public void OnTriggerEnter2D(Collider2D col)
	{
		// The required flag must be set; a sequence whose given flag is already set replays only
		// if repeatable.
		if (triggerOnCollision && Engine.IsArmin(col))
		{
			bool allowed = true;
			if (currentSequence.requiredFlag != null)
			{
				allowed = GameSystem.data.questFlagLog[currentSequence.requiredFlag];
			}

			if (allowed)
			{
				if (currentSequence.givenFlag != null)
				{
					if (!GameSystem.data.questFlagLog[currentSequence.givenFlag])
					{
						BeginSequence();
					}
					else
					{
						if (currentSequence.repeatable)
						{
							BeginSequence();
						}
					}
				}
				else
				{
					BeginSequence();
				}
			}
		}
	}

	public void OnTrigger(Interactable i)
	{
		// Ignored while playing. The interactable stays disabled until EndSequence; sequences that
		// take control are handed to the player's ArminBehaviour instead of starting here.
		if (!isPlaying && i.CanInteract())
		{
			currentInteractable = i;
			i.SetInteractability(false);
			if (currentSequence.allowPlayerControl)
			{
				BeginSequence();
			}
			else
			{
				Engine.player.GetComponent<ArminBehaviour>().PrepareForSequence(i);
			}
		}
	}

	public void BeginSequence()
	{
		// Switching sequence resets triggerCount, so a non-repeatable sequence triggered twice in
		// a row runs at count 0 and is skipped at count 1.
		if (currentSequence != oldSequence)
		{
			triggerCount = 0;
		}
		oldSequence = currentSequence;
		triggerOnCollision = currentSequence.triggerOnCollision;
		if (currentSequence.repeatable || triggerCount == 0)
		{
			// Blocked while the engine is already in a sequence unless this one leaves the player
			// in control; only control-taking sequences call Engine.BeginSequence.
			if (!Engine.sequenceIsPlaying || currentSequence.allowPlayerControl)
			{
				if (!currentSequence.allowPlayerControl)
				{
					Engine.BeginSequence();
				}
				index = 0;
				currentEventTime = Time.time;
				// The first event is prepared here because GoToNext only prepares the events it
				// advances to.
				currentEvent = currentSequence.Get(index);
				if (currentEvent.kind.Equals(GameEvent.EventKind.Animation))
				{
					PrepareAnimation();
				}
				if (currentEvent.kind.Equals(GameEvent.EventKind.Popup))
				{
					PreparePopup();
				}
				isPlaying = true;
				triggerCount++;
			}
		}
	}

	public void BeginSequence(EventSequence s)
	{
		// Unlike the parameterless overload, this skips the repeatable and triggerCount check and
		// leaves oldSequence unchanged, though it still increments triggerCount.
		if (!Engine.sequenceIsPlaying || s.allowPlayerControl)
		{
			currentSequence = s;
			if (!s.allowPlayerControl)
			{
				Engine.BeginSequence();
			}
			index = 0;
			currentEventTime = Time.time;
			currentEvent = currentSequence.Get(index);
			if (currentEvent.kind.Equals(GameEvent.EventKind.Animation))
			{
				PrepareAnimation();
			}
			if (currentEvent.kind.Equals(GameEvent.EventKind.Popup))
			{
				PreparePopup();
			}
			isPlaying = true;
			triggerCount++;
		}
	}

	private void UpdateAnimation ()
	{
		// Seconds become frames through the actor's frame rate: 2 seconds at 12 fps ends after 24
		// played frames.
		if(currentEvent.condition.Equals(GameEvent.EndCondition.Loops) && currentEvent.continueAfter <= currentActor.GetLoops())
		{
			EndAnimation();
			GoToNext();
		}
		else if(currentEvent.condition.Equals(GameEvent.EndCondition.Frames) && currentEvent.continueAfter <= currentActor.GetPlayedFrames())
		{
			EndAnimation();
			GoToNext();
		}
		else if(currentEvent.condition.Equals(GameEvent.EndCondition.Seconds) && currentEvent.continueAfter * currentActor.frameRate <= currentActor.GetPlayedFrames())
		{
			EndAnimation();
			GoToNext();
		}
	}

	private void UpdateDialogue ()
	{
		// Starts the dialogue engine when it is stopped or ready; this handler never advances, so
		// the event lasts until GoToNext is called on this object.
		Engine.isInDialogue = true;
		if(dialogue.state.Equals(DialogueEngine.DialogueState.Stopped) || dialogue.state.Equals(DialogueEngine.DialogueState.Ready))
		{
			dialogue.Play(this, currentEvent);
		}
	}

	private void UpdateMessage()
	{
		// The message is read before GoToNext replaces currentEvent, then goes to this object and
		// its parents with no receiver required.
		string message = currentEvent.message;
		GoToNext();
		SendMessageUpwards(message, SendMessageOptions.DontRequireReceiver);
	}

	private void UpdateSound ()
	{
		if (currentEvent.isMusic)
		{
			// A clip restarts only when it differs from the loaded one, so this per-frame handler
			// does not retrigger it.
			if (Engine.musicSource.clip != currentEvent.clip) {
				Engine.musicSource.clip = currentEvent.clip;
				Engine.musicSource.Play();
			}
			Engine.musicSource.loop = currentEvent.loop;
		}
		else
		{
			if (Engine.SFXSource1.clip != currentEvent.clip) {
				Engine.SFXSource1.clip = currentEvent.clip;
				Engine.SFXSource1.Play ();
			}
		}

		// Advances once more than continueAfter seconds have passed since the event began.
		if (Time.time - currentEventTime > currentEvent.continueAfter)
		{
			GoToNext();
		}
	}

	private void UpdateAutomation() {
		if (Time.time - currentEventTime > currentEvent.continueAfter)
		{
			GoToNext();
		}
	}

	private void UpdatePopup ()
	{
		float duration = 2.5f;
		// A continueAfter of zero means the default of 2.5 seconds.
		if (currentEvent.continueAfter != 0f)
		{
			duration = currentEvent.continueAfter;
		}
		if (Time.time - currentEventTime > duration)
		{
			GoToNext ();
		}
	}

	public void GoToNext()
	{
		// The end checks run before index moves because they inspect the event being left and the
		// one after it.
		if(index + 1 < currentSequence.Size())
		{
			CheckDialogueEnd();
			CheckPopupEnd ();

			index++;
			currentEventTime = Time.time;
			currentEvent = currentSequence.Get(index);
			if(currentEvent.kind.Equals(GameEvent.EventKind.Animation))
			{
				PrepareAnimation();
			}
			if (currentEvent.kind.Equals(GameEvent.EventKind.Popup))
			{
				PreparePopup();
			}
		}
		else
		{
			EndSequence();
		}
	}

	private void PrepareAnimation()
	{
		if(currentEvent.actor != null)
		{
			currentActor = FindByName(currentEvent.actor);
			currentActor.GetSpriteRenderer().enabled = true;

			if(currentEvent.flipped)
			{
				// The scale is set to ±1 outright, replacing any earlier scale.
				currentActor.transform.localScale = new Vector2(-1f, 1f);
			}
			else
			{
				currentActor.transform.localScale = new Vector2(1f, 1f);
			}

			// Finish plays through the sheet's last sprite; other behaviours stop at the event's
			// endFrame.
			if(!currentEvent.behaviour.Equals(GameEvent.EndBehaviour.Finish))
			{
				currentActor.Play(currentEvent.animation, currentEvent.startFrame, currentEvent.endFrame, currentEvent.fps, true);
			}
			else
			{
				currentActor.Play(currentEvent.animation, currentEvent.startFrame, currentEvent.animation.spriteList.Count - 1, currentEvent.fps, true);
			}
		}
	}

	private void PreparePopup()
	{
		if (popupText != null)
		{
			popupText.Proceed (currentEvent);
		}
	}

	public void EndSequence()
	{
		// Teardown order is popup, dialogue, engine sequence state, then interactable; the scene
		// load starts as a coroutine and the given flag is set right after.
		if (popupText != null) {
			popupText.End();
		}
		isPlaying = false;
		index = 0;
		GameObject.Find("GameText").GetComponent<DialogueEngine>().Stop();
		Engine.isInDialogue = false;
		Engine.EndSequence();
		if(currentInteractable != null)
		{
			currentInteractable.SetInteractability(true);
		}
		if (!string.IsNullOrEmpty(currentSequence.loadScene))
		{
			StartCoroutine(LoadScene(currentSequence.loadScene));
		}
		if(currentSequence.givenFlag != null)
		{
			GameSystem.data.SetQuestFlag(currentSequence.givenFlag, true);
		}
	}

	private IEnumerator LoadScene(string s)
	{
		// Takes control from the player, idles and fades out, then loads the scene half a second
		// later.
		Engine.player.GetComponent<ArminBehaviour>().playerControl = false;
		Engine.player.GetComponent<ArminBehaviour>().Idle();
		Engine.FadeOut(true);

		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(s);
	}

	private void EndAnimation()
	{
		currentActor.GetSpriteRenderer().enabled = true;
		// Once its event ends the actor keeps looping, pauses, hides its sprite or stops looping,
		// by behaviour.
		if(currentEvent.behaviour.Equals(GameEvent.EndBehaviour.Loop))
		{
			currentActor.looping = true;
		}
		else if(currentEvent.behaviour.Equals(GameEvent.EndBehaviour.Idle))
		{
			currentActor.paused = true;
		}
		else if(currentEvent.behaviour.Equals(GameEvent.EndBehaviour.Clear))
		{
			currentActor.GetSpriteRenderer().enabled = false;
		}
		else if(currentEvent.behaviour.Equals(GameEvent.EndBehaviour.Finish))
		{
			currentActor.looping = false;
		}
	}

	private void CheckDialogueEnd()
	{
		if (currentEvent.kind.Equals (GameEvent.EventKind.Dialogue)) 
		{
			// Pauses dialogue when the next event is not dialogue and stops it only when none
			// follows anywhere later: Dialogue, Sound, Dialogue at index 0 pauses but does not
			// stop.
			if(!currentSequence.Get(index + 1).kind.Equals(GameEvent.EventKind.Dialogue))
			{
				GameObject.Find("GameText").GetComponent<DialogueEngine>().Pause();
			}
			bool followup = false;
			for(int i = currentSequence.events.Count - 1; i > index; i--)
			{
				if(currentSequence.events[i].kind.Equals(GameEvent.EventKind.Dialogue))
				{
					followup = true;
				}
			}
			if(!followup)
			{
				GameObject.Find("GameText").GetComponent<DialogueEngine>().Stop();
			}
		}
	}

	private void CheckPopupEnd()
	{
		if (currentEvent.kind.Equals (GameEvent.EventKind.Popup)) 
		{
			bool followup = false;
			// The popup closes only if no later event is a popup.
			for(int i = currentSequence.events.Count - 1; i > index; i--)
			{
				if(currentSequence.events[i].kind.Equals(GameEvent.EventKind.Popup))
				{
					followup = true;
				}
			}
			if(!followup && popupText != null)
			{
				popupText.End ();
			}
		}
	}

	private TelnorixAnimator FindByName(string name)
	{
		return GameObject.Find(name).GetComponent<TelnorixAnimator>();
	}


	private void OnInteraction()
	{
		// Walks from the end, so the last sequence whose flag allows it wins.
		for(int i = sequences.Count - 1; i >= 0; i--)
		{
			bool allowed = sequences[i].requiredFlag == null;
			if(!allowed)
			{
				allowed = GameSystem.data.CheckQuestFlag(sequences[i].requiredFlag);
			}
			if(allowed)
			{
				currentSequence = sequences[i];
				BeginSequence();
				if(currentSequence.repeatable)
				{
					UpdatePrompt(i);
				}
				break;
			}
		}
	}

	private void UpdatePrompt(int i)
	{
		if(i < sequences.Count)
		{
			EventSequence t = sequences [i];
			// important is true only for a sequence whose given flag exists and is not yet set;
			// each interactable receives it with the collision setting.
			if(GameSystem.data.CheckQuestFlag(t.requiredFlag) || t.requiredFlag == null || t.requiredFlag == currentSequence.givenFlag || t.repeatable)
			{
				important = !GameSystem.data.CheckQuestFlag(t.givenFlag) && t.givenFlag != null;
				// Runs Start to gather interactables if they have not been collected yet.
				if(interactables == null)
				{
					Start();
				}
				for(int c = 0; c < interactables.Length; c++)
				{
					interactables[c].Refresh(important, t.triggerOnCollision);
				}
			}
		}
	}

	public void CheckSequences()
	{	
		for(int i = sequences.Count - 1; i >= 0; i--)
		{
			bool allowed = sequences[i].requiredFlag == null;
			if(!allowed)
			{
				allowed = GameSystem.data.CheckQuestFlag(sequences[i].requiredFlag);
			}
			// The current sequence is left unchanged while one is playing.
			if(allowed && !isPlaying)
			{
				currentSequence = sequences[i];
				triggerOnCollision = currentSequence.triggerOnCollision;
				UpdatePrompt(i);
				break;
			}
		}
	}

	private IEnumerator Transition()
	{
		// Same fade-out pattern as LoadScene, with a 0.3 second wait and a fixed scene.
		Engine.player.GetComponent<ArminBehaviour>().playerControl = false;
		Engine.player.GetComponent<ArminBehaviour>().Idle();
		Engine.FadeOut(true);
		
		yield return new WaitForSeconds(0.3f);
		SceneManager.LoadScene("08_Athenaeum_Battle");
	}

	public void CameraShake()
	{
		Engine.camera.GetComponent<CameraScript>().Shake(0.75f, 3f);
	}

}
