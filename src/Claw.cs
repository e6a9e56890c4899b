/*
 * A pooled pickup that the player collects on contact. Initialise reactivates it, places it and
 * launches it. Touching the player turns physics off, plays the get sound and starts a coroutine
 * that hides the object after 0.75 s, so it can be launched again. ApplyFrameProperties lets
 * animation frames push the body or play the get sound.
 */
using UnityEngine;
using System.Collections;

public class Claw : MonoBehaviour {

	Rigidbody2D body;
	bool done;

	public AudioClip get, bounce;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D>();
	}

	public void Initialise (Vector3 p, Vector3 v) {

		gameObject.SetActive(true);
		// Start is called by hand so that body is set before the next lines use it, even on an
		// object that has just been reactivated.
		Start();

		body.simulated = true;
		done = false;

		transform.position = p;
		body.velocity = v;

		Engine.SFXSource1.PlayOneShot(bounce, 0.4f);
	}

	// Update is called once per frame
	void Update () {
	}

	IEnumerator Done() {
		Get();
		transform.position += Vector3.up * 0.2f;
		yield return new WaitForSeconds(0.75f);
		gameObject.SetActive(false);
	}

	void OnTriggerEnter2D (Collider2D col) {
		// done keeps further trigger events during the 0.75 s wait from starting Done again.
		if (!done && Engine.IsArmin(col)) {
			body.simulated = false;
			done = true;
			StartCoroutine(Done());
		}
	}

    void OnTriggerExit2D (Collider2D col) {
        Engine.SFXSource1.PlayOneShot(bounce, 0.4f);
    }

    public void ApplyFrameProperties (Retro.Properties props) {
		Vector3 force = new Vector3(props.force.x, props.force.y);
		// Each axis flagged in props takes its force value, and an unflagged axis keeps its
		// current velocity. For example, x flagged, velocity (3,-2) and force (5,9) give (5,-2).
		// With neither axis flagged, nothing is applied.
		if (props.x || props.y) {
			if (!props.x) {
				force.x = body.velocity.x;
			}
			if (!props.y) {
				force.y = body.velocity.y;
			}
			if (props.setAbsolute) {
				body.velocity = force;
			} else {
				body.AddForce(force);
			}
		}
		if (props.message.Equals("Get")) {
			Get();
		}
	}

	public void Get() {
		Engine.SFXSource1.PlayOneShot(get, 0.4f);
	}
}
