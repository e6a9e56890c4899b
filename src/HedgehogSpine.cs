/*
 * Drives a pooled spine projectile. Initialise reactivates, places and faces it, then plays its
 * sheet, and frame properties push it with force mirrored when it faces left. It deactivates
 * itself beyond 4 units from Armin, and its first hit on an opposing layer switches it to the
 * parry sheet.
 */
using UnityEngine;

public class HedgehogSpine : MonoBehaviour {
	
	Rigidbody2D body;

	bool hurt;

	void Start () {
		body = GetComponent<Rigidbody2D>();
	}

	public void Initialise(Vector2 pos, Retro.Sheet s, bool faceRight) {

		gameObject.SetActive(true);

		hurt = false;

		transform.position = new Vector3(pos.x, pos.y);
		
		transform.localScale = faceRight ? new Vector3(1, 1) : new Vector3(-1, 1);

		GetComponent<TelnorixAnimator>().Play(s, true);
	}
	
	void Update () {
		if(Vector2.Distance(Engine.armin.transform.position, transform.position) > 4) {
			gameObject.SetActive(false);
		}
	}

	public void ApplyFrameProperties(Retro.Properties props) {
        Vector3 v = new Vector3(props.force.x, props.force.y);

		// Any x scale other than 1 counts as facing left and negates the horizontal force.
		if(transform.localScale.x != 1) {
			v.x = -v.x;
		}

        if(props.x || props.y) {
            if(!props.x) v.x = body.velocity.x;
            if(!props.y) v.y = body.velocity.y;
            if(props.setAbsolute) body.velocity = v;
            else body.AddForce(v);
        }
	}

	void OnTriggerEnter2D(Collider2D col) {
		if((transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15) || 
		(transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13)) {

			// hurt blocks repeat parries until Initialise clears it.
			if(!hurt) {
				hurt = true;
				// Faces away from the collider: a collider to its left gives scale (1, 1).
				transform.localScale = col.transform.position.x < transform.position.x ? new Vector3(1, 1) : new Vector3(-1, 1);
				transform.position = new Vector3(transform.position.x, col.transform.position.y);
				GetComponent<TelnorixAnimator>().Play(HedgehogSpinePool.current.parry, 20, true);
			}
		}
	}
}
