/*
 * An object the player can pick up and throw, tracked as Grounded, Lifted or Airborne. Lift stops
 * the body and turns off gravity, and saves gravity and drag only when coming from Grounded. Throw
 * sets drag 0, gravity 1 and the given velocity. While Airborne, Update checks a strip under the
 * object every frame and calls Ground on contact, which restores the saved values. An object
 * without Life then despawns after 0.5 s and is respawned at its start position. When an airborne
 * object meets the layer pairs checked in OnTriggerEnter2D, it bounces back.
 */
using UnityEngine;
using System.Collections;

public class Liftable : MonoBehaviour {

	public enum LiftState {
		Grounded,
		Lifted,
		Airborne
	};

	public Retro.Sheet pickup;
	public Retro.Sheet thrown;
	public Retro.Sheet ground;
	public Retro.Sheet reflected;

	Rigidbody2D body;
	TelnorixAnimator animator;
	float oldGravityScale;
	float oldDrag;

	Vector2 startPos;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D>();
		animator = GetComponent<TelnorixAnimator>();
		startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (state == LiftState.Airborne && IsGrounded()) {
			Ground();
		}
	}

	public LiftState state = LiftState.Grounded;

	public void Lift() {

		// Saving only from Grounded stops a second Lift, or a Lift from Airborne, from storing the
		// temporary 0 or 1 gravity as the value to restore.
		if (state == LiftState.Grounded) {
			oldGravityScale = body.gravityScale;
			oldDrag = body.drag;
		}

		state = LiftState.Lifted;
		animator.Play(pickup, true);

		body.velocity = new Vector2();
		body.gravityScale = 0f;
	}

	public void Throw(Vector2 velocity) {
		state = LiftState.Airborne;
		animator.Play(thrown, true);

		body.drag = 0;
		body.gravityScale = 1;
		body.velocity = velocity;
		// A velocity.x of zero counts as facing left (-1).
		float newScale = velocity.x > 0 ? 1 : -1;
		transform.localScale = new Vector2(newScale, 1);
	}

	public void Ground() {
		body.gravityScale = oldGravityScale;
		body.drag = oldDrag;
		state = LiftState.Grounded;

		if (GetComponent<Life>() == null) {
			StartCoroutine(Despawn(0.5f));
		}
	}

	bool IsGrounded() {

		// The mask covers layers 0, 10, 11 and 23. The area runs from 0.1 left and 0.12 below the
		// pivot to 0.1 right and 0.18 below it: a strip 0.2 wide and 0.06 tall.
		int layerMask = (1 << 0) | (1 << 10) | (1 << 11) | (1 << 23);
		Vector2 origin = new Vector2(transform.position.x - 0.1f, transform.position.y - 0.12f);
		Vector2 origin2 = new Vector2(transform.position.x + 0.1f, transform.position.y - 0.18f);
		Collider2D[] hit = Physics2D.OverlapAreaAll(origin, origin2, layerMask);

		for (int i = 0; i < hit.Length; i++) {

			// Colliders on this object or its direct children are skipped, so the object cannot
			// ground itself.
			if (hit[i].gameObject != gameObject) {
				if (hit[i].transform.parent != null) {
					if (hit[i].transform.parent.gameObject != gameObject) {
						return true;
					}
				} else {
					return true;
				}
			}
		}

		return false;

	}

	public IEnumerator Despawn (float delay) {
		yield return new WaitForSeconds(delay);

		transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

		GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 10);
		
		gameObject.SetActive(false);
		// startPos is the position recorded in Start, and 2.0 is passed to Respawn as the delay.
		GameObject.Find("GameEngine").GetComponent<Engine>().Respawn(gameObject, startPos, 2.0f);
	}

	void OnTriggerEnter2D (Collider2D col) {

		// If player's attack spells layer hits enemy's attack layer, then bounce off.
		if ((transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) || transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13) {
			// Only airborne objects reflect. The x velocity is reversed and cut to 85%, and the y
			// velocity is reversed: (4,-2) becomes (-3.4,2). Facing flips, and the sheet switches
			// between reflected and thrown on each bounce. An object with Life is also hurt by
			// col.
			if (state == LiftState.Airborne) {
				body.velocity = new Vector2(-body.velocity.x * 0.85f, -body.velocity.y);
				transform.localScale = new Vector3(-transform.localScale.x, 1);
				if (animator.IsPlayingSheet(thrown)) {
					animator.Play(reflected, 10, true);
				} else {
					animator.Play(thrown, 10, true);
				}
				if (gameObject.GetComponent<Life>() != null) {
					gameObject.GetComponent<Life>().GetHurt(col);
				}
			}
		}
	}
}
