/*
 * Moves a bookcase between a background and a foreground position using two animators: reader on
 * this object and one on the child "Background Bookcase". Deploy starts the background deploy
 * sheet, and a "FinishDeploy" frame message then plays the foreground deploy and idle sheets.
 * Recall runs the reverse hand-off, finished by a "FinishReturn" message. Update ends Deploying or
 * Recalling once the matching idle sheet plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bookcase : MonoBehaviour {

	public enum BookcaseState {
		Background,
		Foreground,
		Recalling,
		Deploying
	}

	public Retro.Sheet s_idle;
	public Retro.Sheet s_deploy;
	public Retro.Sheet s_return;

	public Retro.Sheet s_b_idle;
	public Retro.Sheet s_b_deploy;
	public Retro.Sheet s_b_return;

	public TelnorixAnimator reader;
	public TelnorixAnimator backgroundReader;

	public GameObject ledges;
	
	Rigidbody2D body;

	public BookcaseState myState;

	void Start () {
		// Overwrites any reader assigned in the Inspector with the animator on this same object.
		reader = GetComponent<TelnorixAnimator>();
		// Start needs a child named "Background Bookcase" carrying a TelnorixAnimator.
		backgroundReader = transform.Find("Background Bookcase").GetComponent<TelnorixAnimator>();

		body = GetComponent<Rigidbody2D>();

		myState = BookcaseState.Background;
	}

	void Update () { 

		// The transitional states end only here, by polling which sheet is playing.
		if(myState == BookcaseState.Deploying && reader.GetSheet() == s_idle) {
			myState = BookcaseState.Foreground;
		}
		if(myState == BookcaseState.Recalling && backgroundReader.GetSheet() == s_b_idle) {
			myState = BookcaseState.Background;
		}

	}

	public void Deploy() {
		myState = BookcaseState.Deploying;
		backgroundReader.Play(s_b_deploy);
	}

	public void FinishDeploy() {
		reader.PlayTransition(s_deploy, 10, s_idle, 8);
	}

	public void Recall() {
		myState = BookcaseState.Recalling;
		// The state becomes Recalling even when the foreground is on another sheet, and then no
		// return sheet starts here.
		if(reader.GetSheet() == s_idle || reader.GetSheet() == s_deploy) {
			reader.Play(s_return, 8);
		}
	}

	public void FinishRecall() {
		backgroundReader.PlayTransition(s_b_return, 8, s_b_idle, 8);
	}

	public void LedgeToggle(bool on) {
		ledges.SetActive(on);
	}

	public void ApplyFrameProperties(Retro.Properties props) {
        Vector3 v = new Vector3(props.force.x, props.force.y);

        // Only flagged axes take the frame's force: force (3, 0), only x flagged, velocity (1, -2)
        // gives v = (3, -2).
        if(props.x || props.y) {
            if(!props.x) v.x = body.velocity.x;
            if(!props.y) v.y = body.velocity.y;
            if(props.setAbsolute) body.velocity = v;
            else body.AddForce(v);
        }

		if(props.message.Equals("CameraShake")) {
			Engine.camera.GetComponent<CameraScript>().Shake(0.1f);
			GameObject.Find("Harriette").GetComponent<Harriette>().DustFall();
		}
		if(props.message.Equals("FinishDeploy")) {
			FinishDeploy();		
		}
		if(props.message.Equals("FinishReturn")) {
			FinishRecall();
		}
		if(props.message.Equals("LedgeEnable")) {
			LedgeToggle(true);
		}
		if(props.message.Equals("LedgeDisable")) {
			LedgeToggle(false);
		}
	}

	IEnumerator PlayAfterDelay(TelnorixAnimator r, Retro.Sheet sheet, float time) {
		yield return new WaitForSeconds(time);
		r.Play(sheet);
	}

	void OnTriggerEnter2D(Collider2D col) {
		if(Engine.IsArmin(col)) {
			if(myState == BookcaseState.Deploying) {
				// Armin touching it within the first 10 played foreground frames of a deployment
				// asks Harriette to recall it.
				if(reader.GetPlayedFrames() < 10) {
					GameObject.Find("Harriette").GetComponent<Harriette>().TryRecall();
				}
			}
		}
	}
}
