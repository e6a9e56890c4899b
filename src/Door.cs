/*
 * A door that moves the player to a named door, either in the same scene or after loading another
 * scene. While the player stays in the trigger, the door queues itself with Engine. A collision
 * door does this at most once per second; a door with triggerOnCollision false shows a button
 * prompt instead. Trigger and Execute start OpenDoor, which takes away player control, fades out
 * and stores doorName in Engine.spawnDoor. After half a second it either runs Teleport on the
 * target door in this scene or loads sceneName. Teleport places the player and camera at that
 * door, fades back in and returns control.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Door : MonoBehaviour,  Interactable {

	public string sceneName;
	public string doorName;

	private float lastTriggerTime;

	TelnorixAnimator affordance;
	TelnorixAnimator prompt;

	bool arminNearby, arminNearbyPrev;

	public bool triggerOnCollision = true;

    Transform buttonPrompt;

    private bool interactability = true;

	// Use this for initialization
	void Start () {
		if (transform.Find("Affordance") != null)
			affordance = transform.Find("Affordance").GetComponent<TelnorixAnimator>();

		// The time is set one second back so that the first trigger stay can queue the door at
		// once; the check needs more than one second to have passed.
		lastTriggerTime = Time.time - 1.0f;

        buttonPrompt = transform.Find("ButtonPrompt");

    }
    // Update is called once per frame
    void Update () {
		// arminNearby is true when the player is within 1.28 units of the door.
		if (Vector2.Distance(Engine.armin.transform.position, transform.position) < 1.28f) {
			arminNearby = true;
		} else {
			arminNearby = false;
		}

		arminNearbyPrev = arminNearby;
	}

	IEnumerator OpenDoor() {
		Engine.player.GetComponent<ArminBehaviour>().playerControl = false;
		Engine.player.GetComponent<ArminBehaviour>().Idle();
		
		Engine.FadeOut(true);

		// The target door name is stored in Engine before a possible scene load.
		Engine.spawnDoor = doorName;


		yield return new WaitForSeconds(0.5f);


		// If the correct scene's already loaded (or if no sceneName by default)
		if (sceneName.Equals(SceneManager.GetActiveScene().name) || sceneName.Equals(string.Empty)) {
			// The target is found by GameObject name, so the target door's object must be named
			// doorName. Teleport runs on that door, so the player lands there and not here.
			StartCoroutine(GameObject.Find(doorName).GetComponent<Door>().Teleport());
		
		// Otherwise, load the target scene
		} else {
			SceneManager.LoadScene(sceneName);
		}
	}

	IEnumerator Teleport() {
		
		// Move to this door
		Engine.player.transform.position = transform.position + (Vector3.up * 0.32f);

		// The camera moves to the player so that the view is already on the door when the fade-in
		// starts.
		Camera.main.transform.position = Engine.player.transform.position;

		yield return new WaitForSeconds(0.5f);

		// Fade player back in
		Engine.FadeIn(true);

        Engine.player.GetComponent<ArminBehaviour>().playerControl = true;
	}

    void OnTriggerEnter2D (Collider2D c) {
        
    }

        void OnTriggerStay2D (Collider2D col) {
		if (Engine.IsArmin(col)) {
            // Prompts are handled only for doors that need a button press. These doors use
            // buttonPrompt without a null check, so they need a ButtonPrompt child.
            if (!triggerOnCollision) {
                if (!Engine.armin.acting) {
                    if (!buttonPrompt.gameObject.activeSelf)
                        buttonPrompt.gameObject.SetActive(true);
                } else {
                    buttonPrompt.gameObject.SetActive(false);
                }
            }

            if (affordance != null)
                affordance.Play(affordance.GetSheet(), 16f, true);

            if (!Engine.IsInQueue(this)) {
				// A collision door queues again at most once per second: after queueing at t=10,
				// the next queue can happen only after t=11. A button door queues whenever it is
				// not already in the queue.
				if (Time.time - lastTriggerTime > 1.0f || !triggerOnCollision) {
					Engine.QueueInteraction(this);
					lastTriggerTime = Time.time;
				}
				
            }
		}
	}

    void OnTriggerExit2D (Collider2D col) {
		if (Engine.IsArmin(col)) {
            if (!triggerOnCollision) {
                buttonPrompt.gameObject.SetActive(false);
            }

            // Leaving removes the door from the queue and finishes the affordance animation, if
            // there is one.
            Engine.RemoveInteractionFromQueue(this);

			if (affordance != null)
				affordance.Finish();
		}
	}

	public void Trigger() {
		Execute();
	}

	public bool IsTriggeredOnCollision() {
		return triggerOnCollision;
	}

	public BoxCollider2D GetCollider() {
		return GetComponent<BoxCollider2D>();
	}

	public Vector3 GetPosition() {
		return transform.position;
	}

	public void Execute() {
		StartCoroutine(OpenDoor());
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
