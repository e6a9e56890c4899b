/*
 * A pooled item pickup, launched by Initialise and collected on contact with the player. The first
 * touch turns physics off, plays the pickup sound, adds a new ItemData built from item to Engine,
 * and hides the object after 0.75 s so it can be reused. Animation frames can push its body or
 * play the pickup sound through ApplyFrameProperties.
 */
using UnityEngine;
using System.Collections;

public class Hoof : MonoBehaviour {
    public Insignia.Item item;

    Rigidbody2D body;
	bool done;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D>();
	}

	public void Initialise (Vector3 p, Vector3 v) {

		gameObject.SetActive(true);
		// Start sets body before the lines below use it.
		Start();

		body.simulated = true;
		done = false;

		transform.position = p;
		body.velocity = v;

		Engine.SFXSource1.PlayOneShot(item.bounceSound, 0.4f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator Done() {
		Get();
        // Each call builds a new ItemData. The done flag limits this to one item per launch.
        Engine.AddItem(new Insignia.ItemData(item));
		transform.position += Vector3.up * 0.2f;
		yield return new WaitForSeconds(0.75f);
		gameObject.SetActive(false);
	}

    void OnTriggerEnter2D (Collider2D col) {
		// done keeps repeated trigger events from starting Done again while the 0.75 s wait runs.
		if (!done && Engine.IsArmin(col)) {
			body.simulated = false;
			done = true;
			StartCoroutine(Done());
		}
	}

    void OnTriggerExit2D (Collider2D col) {
        Engine.SFXSource1.PlayOneShot(item.bounceSound, 0.4f);
    }

    public void ApplyFrameProperties (Retro.Properties props) {
		Vector3 force = new Vector3(props.force.x, props.force.y);
		// Each axis flagged in props takes its force value, and an unflagged axis keeps its
		// current velocity. setAbsolute makes the result the new velocity; otherwise it is added
		// as a force.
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
		Engine.SFXSource1.PlayOneShot(item.pickupSound, 0.4f);
	}
}
