/*
 * Models a chest the player opens once, with the opened state kept in a quest flag. Start reads
 * that flag, so a chest opened earlier shows its open sheet when the scene loads. While the chest
 * is closed, entering its trigger queues it with Engine, and exiting removes it. Trigger drops the
 * item through Engine, sets the flag, marks the chest open and plays the open sheet.
 */
using UnityEngine;

public class Chest : MonoBehaviour, Interactable {

	public Retro.Sheet s_open;
	public GameObject drop;
	public QuestFlag questflag;

	TelnorixAnimator reader;
	bool open;

    Transform buttonPrompt;

	private bool interactability = true;

	// Use this for initialization
	void Start () {

		reader = GetComponent<TelnorixAnimator>();

		// When the flag is already set, the open sheet plays without looping and open becomes
		// true, so this chest is never queued again.
		if (GameSystem.data.CheckQuestFlag(questflag)) {
			reader.Play(s_open, false);
			open = true;
		}

        buttonPrompt = transform.Find("ButtonPrompt");
        if (buttonPrompt != null) {
            // The prompt sprite is looked up by the up key of the current input config, so
            // InputConfig.config must already be loaded when Start runs.
            buttonPrompt.GetComponent<SpriteRenderer>().sprite = GameSystem.keyCodeToSpriteDictionary[InputConfig.config.upKey];
        }
	}
	
	// Update is called once per frame
	void Update () {

	}

	public BoxCollider2D GetCollider() {
		return new BoxCollider2D();
	}

	public Vector3 GetPosition() {
		return transform.position;
	}

    public bool IsTriggeredOnCollision() {
        return false;
    }

    /// <summary>
    /// Setting open stops OnTriggerEnter2D from queueing the chest again and makes the next trigger
    /// stay hide the prompt.
    /// </summary>
    public void Trigger() {
		GameObject.Find("GameEngine").GetComponent<Engine>().DropGeneric(transform.gameObject, drop, 1.0f);

		GameSystem.data.SetQuestFlag(questflag, true);

		open = true;

		reader.Play(s_open, false);
	}

    public void Execute() {
        
    }

	void OnTriggerEnter2D (Collider2D col) {
		// Queues the chest only while it is closed.
		if (Engine.IsArmin(col) && !open) {
			Engine.QueueInteraction(this);
		}
	}

	void OnTriggerStay2D (Collider2D col) {
        // Does not check the collider is the player, so any overlapping body can toggle the
        // prompt, when there is one.
        if (buttonPrompt == null) return;
        // The prompt shows only while the player is not acting and the chest is closed. The
        // activeSelf check avoids calling SetActive on every physics step.
        if (!Engine.armin.acting && !open) {
            if (!buttonPrompt.gameObject.activeSelf)
                buttonPrompt.gameObject.SetActive(true);
        } else {
            buttonPrompt.gameObject.SetActive(false);
        }
    }

    void OnTriggerExit2D (Collider2D col) {
		if (Engine.IsArmin(col) && !open) {
            if (buttonPrompt != null)
                buttonPrompt.gameObject.SetActive(false);
			Engine.RemoveInteractionFromQueue(this);
		}
	}

    public void Refresh(bool important, bool triggerOnCollision) {

    }

    public bool CanInteract() {
        return interactability;
    }

    public void SetInteractability(bool val) {
        interactability = val;
    }
}
