/*
 * A pooled particle whose motion and colour change on each physics step; yield selects between two
 * behaviours. With a positive yield, it first drifts toward initTarget and then homes on the
 * player. Once it reaches the player, or by chance after 3 s, it becomes satisfied and fades, and
 * shortly after its dieTime it deactivates and gives yield energy to the player's Life and to
 * Engine. With a zero yield, it falls under stronger gravity, darkens and fades. Initialise sets
 * yield to 0, so a caller that wants homing must set yield after calling it.
 */
using UnityEngine;

public class EnergyParticle : MonoBehaviour {
	public Rigidbody2D body;
	public SpriteRenderer sr;

	private float multiplier;
	private float redOff;

	public float birthday;
	public Vector3 initTarget;
	public bool satisfied;
	public float yield;

	private float dieTime;

	// Use this for initialization
	void Start () {
		// Each particle gets its own force strength and red offset, so particles launched together
		// spread out.
		multiplier = Random.Range(21.0f, 25.0f);
		redOff = Random.Range(0f, 0.2f);
		satisfied = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate () {

		if (yield > 0)
			UpdateWithYield();
		else
			UpdateWithoutYield();

		// A dieTime of 0 means none is scheduled. Example: satisfied at t=5 with a random offset
		// of 0.1 gives dieTime 5.1, so the particle deactivates on the first step after t=5.43. A
		// particle without yield still calls GiveEnergy and AddEnergy, with 0.
		if (Time.time - dieTime > 0.33f && dieTime != 0f) {
			gameObject.SetActive(false);
			Engine.player.GetComponent<Life>().GiveEnergy(yield);
			Engine.AddEnergy(yield);
		}

		// The sprite child takes a position from Helpers.PixelPerfect of its parent's position;
		// the body's own position is not changed.
		sr.transform.position = Helpers.PixelPerfect(sr.transform.parent.transform.position);
	}

	public void Initialise (Color c, Vector3 p, Vector3 v, Vector3 t) {

		gameObject.SetActive(true);
		Start();

		birthday = Time.time;
		satisfied = false;

		sr.color = c;

		transform.position = p;

		dieTime = 0;

		body.velocity = v;
		// Back to the pool's gravity, which a run without yield changes.
		body.gravityScale = 0.04f;

		initTarget = t;

		yield = 0;
	}

	void UpdateWithYield() {
		float age = Time.time - birthday;
	
		// Velocity is damped by 2% on every physics step before any force is added.
		body.velocity *= 0.98f;

		if (!satisfied) {

			// Behaviour by age: before 0.4 s a push at one tenth strength toward initTarget; from
			// 0.4 to 2.5 s a full push toward a point 0.045 below the player; after that, extra
			// damping. An age of exactly 0.4 falls into the damping branch.
			if (age < 0.4f) {
				body.AddForce(Vector3.Normalize(initTarget - transform.position) * multiplier * 0.1f);
			} else if (age > 0.4f && age < 2.5f) {
				body.AddForce(Vector3.Normalize(Engine.player.transform.position + new Vector3(0f, -0.045f) - transform.position) * multiplier);
			} else {
				body.velocity *= 0.95f;
			}
			
			if (age > 0.5f && age < 2.5f) {
				// Between 0.5 and 2.5 s, each colour channel is stepped toward a blue target,
				// shifted by redOff. After 3 s, each step has a 20% chance to make the particle
				// satisfied.
				sr.color = new Color(Helpers.Step(sr.color.r, 0.45f - redOff, 0.05f, 10), Helpers.Step(sr.color.g, 0.75f, 0.1f, 10), Helpers.Step(sr.color.b, 0.9f, 0.1f, 10));
			} else if (age > 3.0f && Random.Range(0f, 1f) > 0.8){
				satisfied = true;
			}

			// Coming within 0.15 of the player ends homing at once.
			if (Vector2.Distance(Engine.player.transform.position, transform.position) < 0.15f) {
				satisfied = true;
			}
		} else {
			sr.color = new Color(Helpers.Step(sr.color.r, 0.45f - redOff, 0.05f, 10),
								 Helpers.Step(sr.color.g, 0.75f, 0.1f, 10), 
								 Helpers.Step(sr.color.b, 0.9f, 0.1f, 10), 
								 Helpers.Step(sr.color.a, 0, 0.2f, 10));
			body.velocity *= 0.5f;

			// dieTime is set only once. The random 0 to 0.3 s offset spreads out when particles
			// deactivate.
			if (dieTime == 0f)
				dieTime = Time.time + Random.Range(0f, 0.3f);
		}
	}

	void UpdateWithoutYield() {
		float age = Time.time - birthday;
	
		body.velocity *= 0.98f;

		if (!satisfied) {

			// No force is added before 2.5 s, only the common damping; after 2.5 s the extra
			// damping applies.
			if (age < 0.25f) {
			} else if (age > 0.25f && age < 2.5f) {
			} else {
				body.velocity *= 0.95f;
			}
			
			if (age > 0.25f && age < 0.5f) {
				// From 0.25 to 0.5 s, gravity rises to 0.2 and the colour steps toward black.
				body.gravityScale = 0.2f;
				sr.color = new Color(Helpers.Step(sr.color.r, 0f, 0.09f, 9), Helpers.Step(sr.color.g, 0f, 0.1f, 9), Helpers.Step(sr.color.b, 0f, 0.1f, 9));
			} else if (age > 0.5f && Random.Range(0f, 1f) > 0.8){
				satisfied = true;
			}
		} else {
			sr.color = new Color(Helpers.Step(sr.color.r, 0.12f, 0.09f, 10),
								 Helpers.Step(sr.color.g, 0.14f, 0.1f, 10), 
								 Helpers.Step(sr.color.b, 0.17f, 0.1f, 10), 
								 Helpers.Step(sr.color.a, 0, 0.2f, 9));
			body.velocity *= 0.99f;

			// dieTime is set to the current time, so the particle deactivates about 0.33 s later.
			if (dieTime == 0f)
				dieTime = Time.time;
		}
	}
}
