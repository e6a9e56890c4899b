/*
 * Handles input and actions on the title screen. Start fades in through the "Fader" object. Each
 * Update turns the axes, keys and CrossPlatformInputManager buttons into flags that are set only
 * on the frame a press begins. It then sends at most one of them to the MenuController's focused
 * element, plus a Forward for Start or Select. StartGame fades out, destroys the GameSystem object
 * and loads the controls scene one second later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;


public class TitleMenu : MonoBehaviour {

	private MenuController myMenu;

	private bool m_Jump;
	private bool lastRight;
	
	/// <summary>
	/// h and v are this frame's directions and ph and pv last frame's, so a direction counts only
	/// on the frame it changes.
	/// </summary>
	private Helpers.H_Input 		h;
	private Helpers.V_Input 		v;

	private Helpers.H_Input 		ph;
	private Helpers.V_Input 		pv;
	
	private bool pressed_h;
	private bool pressed_v;

	/// <summary>
	/// Static, so they are shared across instances; SetButtons rewrites them every frame.
	/// </summary>
	private static bool up,down,left,right,a,b;

	void FixedUpdate () {

	}

	void LateUpdate(){
		
	}

	// Use this for initialization
	void Start () {
		myMenu = GetComponent<MenuController>();
		GameObject.Find("Fader").GetComponent<Fader>().Setup(1);
		GameObject.Find("Fader").GetComponent<Fader>().FadeIn(true);
	}
	
	// Update is called once per frame
	void Update () {

		UpdateInputs();

		// Only Start skips the chain below, so with Select the chain can still act in the same
		// frame.
		if (Input.GetButtonDown("Start") || Input.GetButtonDown("Select")){
			myMenu.focus.Forward();
		}

		if (Input.GetButtonDown("Start")){
			
		}else
		if (b){
			myMenu.focus.Forward();
		}
		else if (a){
			myMenu.focus.Back();
		}
		else if (up){
			myMenu.focus.Up();
		}
		else if (down){
			myMenu.focus.Down();			
		}
		else if (left){
			myMenu.focus.Left();			
		}
		else if (right){
			myMenu.focus.Right();			
		}

	}

	public static void FadeOut(){
		GameObject.Find ("Fader").GetComponent<Fader>().FadeOut(true);
	}

	public static void FadeIn(){
		GameObject.Find ("Fader").GetComponent<Fader>().FadeIn(true);
	}
	
	public void QuitGame(){
		GameSystem.QuitGame();
	}
	
	public void StartGame(){
		FadeOut();
		// Ends the title's system before the controls scene loads, so the first level's one takes
		// over alone (a second system would clear inputChanged and count fixed frames twice).
		Destroy(GameSystem.system.gameObject);
		StartCoroutine(LoadScene("00a_Controls"));
	}
	
	public void LoadGame(){
		GameSystem.LoadGame();
	}
	
	// Shared helpers
	private static IEnumerator LoadScene(string scene){
		// This is one second of scaled time, and the coroutine runs on this component, so it stops
		// if this object is destroyed first.
		yield return new WaitForSeconds (1);
		SceneManager.LoadScene(scene);
	}

	private void SetButtons(bool v_, bool h_, bool a_, bool b_){

		a 	= CrossPlatformInputManager.GetButtonDown("Attack") 			|| Input.GetKeyDown(InputConfig.config.attackKey);
		b 	= CrossPlatformInputManager.GetButtonDown("Jump") 				|| Input.GetKeyDown(InputConfig.config.jumpKey);
		// A direction needs its edge flag plus a raw axis sign or key press. Holding up sets up on
		// the first frame only, because v then equals pv.
		up	= v_ && (Input.GetAxisRaw("Vertical") > 0 || Input.GetKeyDown(InputConfig.config.upKey))	? true : false;
		down= v_ && (Input.GetAxisRaw("Vertical") < 0 || Input.GetKeyDown(InputConfig.config.downKey))		? true : false;
		left= h_ && (Input.GetAxisRaw("Horizontal") < 0 || Input.GetKeyDown(InputConfig.config.leftKey))		? true : false;
		right = h_ && (Input.GetAxisRaw("Horizontal") > 0 || Input.GetKeyDown(InputConfig.config.rightKey))	? true : false;

	}
	
	private void UpdateInputs(){
		
		// Set from Jump every frame for use elsewhere through Engine.
		Engine.proceed = Input.GetButtonDown("Jump");
		Engine.fast = CrossPlatformInputManager.GetButton("Jump");
		if (!m_Jump) {
			// Read the jump input in Update so button presses aren't missed.
			m_Jump = CrossPlatformInputManager.GetButtonDown("Jump");
		}
		
		// Only the arrow keys update this, but it breaks ties for the configured keys: holding
		// left and then pressing right gives Right.
		if (Input.GetKeyDown(KeyCode.RightArrow)){
			lastRight = true;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow)){
			lastRight = false;
		}
		
		if (CrossPlatformInputManager.GetAxisRaw("Horizontal") > 0 || Input.GetKey(InputConfig.config.rightKey)){
			if (lastRight || !Input.GetKey(InputConfig.config.leftKey)){ h = Helpers.H_Input.Right;} else { h = Helpers.H_Input.Left;}
		}
		if (CrossPlatformInputManager.GetAxisRaw("Horizontal") < 0 || Input.GetKey(InputConfig.config.leftKey)){
			if (!lastRight || !Input.GetKey(InputConfig.config.rightKey)){ h = Helpers.H_Input.Left;} else { h = Helpers.H_Input.Right;}
		}
		// None only when the axis is exactly 0 and neither configured key is held.
		if (Mathf.Abs(CrossPlatformInputManager.GetAxisRaw("Horizontal")) == 0 && !Input.GetKey(InputConfig.config.leftKey) && !Input.GetKey(InputConfig.config.rightKey)){ h = Helpers.H_Input.None;}
		
		// The axis has a 0.2 dead zone, and Down wins if both directions are given.
		if (CrossPlatformInputManager.GetAxisRaw("Vertical") < -0.2f || Input.GetKey(InputConfig.config.downKey)){ v = Helpers.V_Input.Down;}
		else if (CrossPlatformInputManager.GetAxisRaw("Vertical") > 0.2f || Input.GetKey(InputConfig.config.upKey)){ v = Helpers.V_Input.Up;}
		else { v = Helpers.V_Input.None;}
		
		bool attack = CrossPlatformInputManager.GetButtonDown("Attack");
		
		// Going straight from Left to Right counts as a new press, since only the change matters.
		pressed_h = (!h.Equals(Helpers.H_Input.None) && !h.Equals(ph)) ? true : false;
		pressed_v = (!v.Equals(Helpers.V_Input.None) && !v.Equals(pv)) ? true : false;
		
		SetButtons(pressed_v,pressed_h,attack,m_Jump);
		// Cleared after use so that one jump press gives a single b.
		m_Jump = false;
		ph = h;
		pv = v;
	} 
}
