/*
 * Animates a torch that may randomly start in an evil loop and coordinates with every torch found
 * under its grandparent. A hit between specific layers snuffs a lit torch, and Update relights it
 * two seconds later; touching an evil torch with Armin snuffs the whole group and turns the lights
 * off. Once every torch in the group has finished its snuff animation with its dhust inactive, the
 * lights come back on and all torches relight as non-evil.
 */
using UnityEngine;
using Retro;

public class Torch : MonoBehaviour
{

	public Sheet s_light;
	public Sheet s_snuff;
	public Sheet s_loop;
	public Sheet s_evil_loop;
	public Sheet s_evil_snuff;

	TelnorixAnimator anim;
	bool evil;
	public bool neverEvil;
	public Dhust dhust;

	float timeAtSnuff;
	bool relight;

	// Use this for initialization
	void Start ()
	{
		if (neverEvil) {
			evil = false;
		} else {
			// Values above 0.65 make the torch evil, about a 35% chance.
			evil = (Random.Range (0.0f, 1.0f) > 0.65f) ? true : false;
		}

		anim = GetComponent<TelnorixAnimator> ();
		if (evil) {
			anim.Play (s_evil_loop, 10f, true);
		} else {
			anim.Play (s_loop, 10f, true);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Snuffed at t=10, it relights on the first frame after t=12.
		if (relight && (Time.time - timeAtSnuff > 2.0f)) {
			anim.PlayTransition (s_light, 10f, s_loop, 10f, true);
			relight = false;
		}

		if (anim.GetSheet () == s_snuff || anim.GetSheet () == s_evil_snuff) {
			if (!anim.IsPlaying () && !dhust.gameObject.activeSelf) {
				CheckAllSlain ();
			}
		}
	}

	public void SnuffAll ()
	{
		transform.parent.parent.GetComponentInChildren<AthenaeumLightsOut> ().Off ();
		for (int i = 0; i < transform.parent.parent.childCount; i++) {

			Torch[] torches = transform.parent.parent.GetChild (i).GetComponentsInChildren<Torch> ();
			foreach (Torch torch in torches) {
				if (torch.anim.IsPlayingSheet (s_evil_loop)) {
					torch.anim.Play (s_evil_snuff);
				} else if (torch.anim.IsPlayingSheet (s_loop) || torch.anim.IsPlayingSheet (s_light)) {
					torch.anim.Play (s_snuff);
				}

				// Cancels any pending two-second relight so the group stays dark.
				torch.relight = false;
			}
		}
	}

	public void CheckAllSlain ()
	{
		int total = 0;
		int slain = 0;

		for (int i = 0; i < transform.parent.parent.childCount; i++) {
			Torch[] torches = transform.parent.parent.GetChild (i).GetComponentsInChildren<Torch> ();
			total += torches.Length;

			foreach (Torch torch in torches) {
				if (torch.anim.GetSheet () == s_snuff || torch.anim.GetSheet () == s_evil_snuff) {
					if (!torch.anim.IsPlaying () && !torch.dhust.gameObject.activeSelf) {
						slain++;
					}
				}
			}
		}

		// The total > 0 check keeps an empty group from counting as cleared.
		if (slain == total && total > 0) {
			transform.parent.parent.GetComponentInChildren<AthenaeumLightsOut> ().On ();
			for (int i = 0; i < transform.parent.parent.childCount; i++) {
				Torch[] torches = transform.parent.parent.GetChild (i).GetComponentsInChildren<Torch> ();
				foreach (Torch torch in torches) {
					torch.anim.PlayTransition (s_light, 10f, s_loop, 10f, true);
					torch.evil = false;
				}
			}
		}
	}

	public void Spawn ()
	{
		dhust.gameObject.SetActive (true);
		dhust.SetState (Dhust.DhustState.Spawn);
	}

	public void ApplyFrameProperties (Retro.Properties props)
	{
		// Only the "Spawn" message has an effect; any other message is ignored.
		if (props.message.Equals ("Spawn")) {
			Spawn ();
		}
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Only these two layer pairings count as a snuffing hit; any other collider falls through
		// to the Armin check.
		if ((gameObject.layer == 12 && col.transform.gameObject.layer == 15)
		    || (gameObject.layer == 14 && col.transform.gameObject.layer == 13)) {
			if (anim.IsPlayingSheet (s_evil_loop) || anim.IsPlayingSheet (s_loop)) {
				anim.Play (s_snuff);
				relight = true;
				timeAtSnuff = Time.time;
			}
		} else if (anim.IsPlayingSheet (s_evil_loop)
		           && Engine.IsArmin (col)) {
			anim.Play (s_evil_snuff);
			SnuffAll ();
		}
	}
}
