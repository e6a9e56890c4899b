/*
 * A trigger zone that passes interactions to its own object and its parents with
 * SendMessageUpwards. While the player overlaps it and interactability is true, it keeps itself
 * queued with Engine and loops its sheet. Leaving removes it from the queue and finishes the
 * animation. Trigger sends "OnTrigger" with itself as the argument, and Execute sends
 * "OnInteraction"; neither needs a receiver.
 */
using UnityEngine;

public class Interest : MonoBehaviour, Interactable {

	TelnorixAnimator reader;
	public GameObject drop;

    private bool interactability = true;

    // Use this for initialization
    void Start () {

		reader = GetComponent<TelnorixAnimator>();
		// Plays the sheet without looping at start; looping begins once the player is in range.
		reader.Play(reader.GetSheet(), false);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public BoxCollider2D GetCollider() {
		return GetComponent<BoxCollider2D>();
	}

	public Vector3 GetPosition() {
		return transform.position;
	}

    public bool IsTriggeredOnCollision() {
        return false;
    }

    public void Refresh(bool important, bool triggerOnCollision) {

    }

    void OnTriggerEnter2D (Collider2D col) {
		if (Engine.IsArmin(col) && CanInteract()) {
			Engine.QueueInteraction(this);
			reader.Play(reader.GetSheet(), true);
		}
	}

	void OnTriggerStay2D (Collider2D col) {
		// Queues again when the player is already inside but the zone is not queued, for example
		// after SetInteractability(true); Enter does not fire a second time.
		if (Engine.IsArmin(col) && !Engine.IsInQueue(this) && CanInteract()) {
			Engine.QueueInteraction(this);
			reader.Play(reader.GetSheet(), true);
        }
	}

    void OnTriggerExit2D (Collider2D col) {
		if (Engine.IsArmin(col)) {
            // Exit does not check CanInteract, so the zone is always removed from the queue.
            Engine.RemoveInteractionFromQueue(this);
			reader.Finish();
		}
	}

	public void Trigger() {
		SendMessageUpwards("OnTrigger", this, SendMessageOptions.DontRequireReceiver);
	}

	public void Execute() {
		SendMessageUpwards("OnInteraction", SendMessageOptions.DontRequireReceiver);
	}

    public bool CanInteract() {
        return interactability;
    }

    public void SetInteractability(bool val) {
        interactability = val;
    }
}
