using UnityEngine;
using System;
using Retro;

/// <summary>
/// Plays a page-turn sheet on the TelnorixAnimator and hides its sprite once the sheet reports it
/// finished.
/// </summary>
public class JournalPageAnimator : MonoBehaviour {


	public Sheet forward;
	public Sheet back;

	TelnorixAnimator reader;

	public AudioClip sfx_pageTurn;

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable(){

	}

	// Update is called once per frame
	void Update () {


	}

	public void Forward(){
		reader.Play(forward,30,false,true);
	}

	public void Back(){
		reader.Play(back,30,false,true);
	}

	public void TurnPage(bool right){

		// The animator is fetched here rather than in Start, so Forward and Back only work after
		// TurnPage has run once.
		reader = GetComponent<TelnorixAnimator>();

		Show();

		if (right){
			Forward();
		}
		else{
			Back();
		}

		Engine.SFXSource1.PlayOneShot(sfx_pageTurn,0.5f);	

	}

	private void Show(){
		reader.GetComponentInChildren<SpriteRenderer>().enabled = true;
	}

	private void Hide(){
		reader.GetComponentInChildren<SpriteRenderer>().enabled = false;
	}

	public void ApplyFrameProperties(Retro.Properties props) {

		// Frame properties with the message "Finished" end the turn by hiding the overlay sprite.
		if (props.message.Equals("Finished")){
			Hide();
		}

	}



}
