/*
 * A pooled coin that loops its idle sheet and is collected on contact with the player. Initialise
 * reactivates it, places it, launches it and plays its bounce sound. On the first touch, physics
 * turns off, the get sheet plays, 5 money is added, and the coin hides after 0.75 s so it can be
 * reused. Animation frames can push its body or play the pickup sound through
 * ApplyFrameProperties.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour {

	public Insignia.Item item;

	Rigidbody2D body;
	public Retro.Sheet s_idle, s_get;
	TelnorixAnimator reader;

	bool done;

	// Use this for initialization
	void Start () {
		
		body = GetComponent<Rigidbody2D>();
		reader = GetComponent<TelnorixAnimator>();

		reader.Play(s_idle, 8, true);
	}

	public void Initialise (Vector3 p, Vector3 v) {
		
		gameObject.SetActive(true);
		// Start fetches the body and animator before the lines below use them.
		Start();

		body.simulated = true;
		done = false;

		transform.position = p;
		body.velocity = v;

		reader.Play(s_idle, 8, true);

		Engine.SFXSource1.PlayOneShot(item.bounceSound, 0.4f);
	}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator Done() {
		// Make coin go to top of stack and fade out
		reader.Play(s_get, false);
		transform.position += Vector3.up * 0.2f;

		// Each coin is worth 5. Because done is set before this coroutine starts, the money is
		// added once per launch.
		Engine.AddMoney(5);

		yield return new WaitForSeconds(0.75f);
		gameObject.SetActive(false);
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (!done && Engine.IsArmin(col)) {
			body.simulated = false;
			done = true;
			StartCoroutine(Done());
		}
	}

    void OnTriggerExit2D (Collider2D collision) {
        // The bounce sound is set as the source's own clip and restarted, instead of being played
        // as a one-shot like the other sounds.
        Engine.SFXSource1.clip = item.bounceSound;
        Engine.SFXSource1.Play();
    }

    public void ApplyFrameProperties (Retro.Properties props) {
		Vector3 force = new Vector3(props.force.x, props.force.y);
		// Each flagged axis takes its force value, and an unflagged axis keeps its current
		// velocity. setAbsolute assigns the result as velocity; otherwise it is added as a force.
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
		// A "Get" frame message only plays the pickup sound; the money is added in Done.
		if (props.message.Equals("Get")) {
			Get();
		}
	}

	public void Get() {
        Engine.SFXSource1.PlayOneShot(item.pickupSound, 0.4f);
	}
}
