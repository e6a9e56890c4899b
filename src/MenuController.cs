/*
 * Drives one menu. It holds the focused UIFocus, moves a shared cursor object onto it, and plays
 * cursor sounds through static helpers on a shared AudioSource. OpenMenu pauses through Engine,
 * activates every child, broadcasts UpdateContent with the focus object, and then finds the cursor
 * and places it. CloseMenu deactivates the children and restores time and player control. SetFocus
 * accepts a target only if it can receive focus or force is set.
 */
using UnityEngine;
using Insignia;

public class MenuController : MonoBehaviour {

	public UIFocus focus;
	private UIFocus firstFocus;

	public UIPage page;

	public Transform canvas;

	public Transform cursor;
	public Sprite cursorSprite;

	/// <summary>
	/// These are static, so all instances share them, and each instance's Start reloads them; the
	/// static Play methods need some Start to have run first.
	/// </summary>
	private static AudioClip cursorMove;
	private static AudioClip cursorForward;
	private static AudioClip cursorBack;
	private static AudioClip cursorBump;

	private static AudioSource aSource;

	public bool leftAlignCursor;

	// Use this for initialization
	void Start () {
		
		cursorForward = Resources.Load("UI/SFX/cursor_forward", typeof(AudioClip)) as AudioClip;
		cursorBack = Resources.Load("UI/SFX/cursor_back", typeof(AudioClip)) as AudioClip;
		cursorMove  = Resources.Load("UI/SFX/cursor_move", typeof(AudioClip)) as AudioClip;
		cursorBump  = Resources.Load("UI/SFX/cursor_bump", typeof(AudioClip)) as AudioClip;

		aSource = GameObject.Find("SFX 2").GetComponent<AudioSource>();

		canvas.GetComponent<Canvas>().worldCamera = Camera.main;
		// Keeps the focus assigned in the inspector so ReturnToFirstFocus can restore it.
		firstFocus = focus;
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OpenMenu(){
		
		Engine.Pause ();

		Engine.DimToMenu(true);
		Engine.ToggleMenuComponents(true);

		Engine.activeMenu = this;

		foreach (Transform child in transform){
			child.gameObject.SetActive(true);
		}
		// The children are activated first so that they are active when UpdateContent is
		// broadcast.
		BroadcastMessage("UpdateContent",focus.gameObject,SendMessageOptions.DontRequireReceiver);

		cursor = GameObject.Find("UI Cursor").transform;

		SetCursorToFocus();


	}

	public void CloseMenu(){
		
		foreach (Transform child in transform){
			child.gameObject.SetActive(false);
		}

		Engine.ToggleMenuComponents(false);
		Engine.activeMenu = null;
		Time.timeScale = 1;

		// Control goes back to the player only when no system sequence is playing.
		if (!Engine.systemSequencePlayer.isPlaying){
			Engine.armin.playerControl = true;
		}

		Engine.FadeInFromMenu(true);

	}

	public void SetFocus(UIFocus f){
		SetFocus(f,false,false);
	}

	public void SetFocus(UIFocus f, bool force, bool silent){

		// force skips the CanReceiveFocus check; silent suppresses both the move sound and the
		// bump sound.
		if (f.CanReceiveFocus() || force){
			focus = f;

			BroadcastMessage("UpdateContent",f.gameObject,SendMessageOptions.DontRequireReceiver);
			SetCursorToFocus();
			if (!silent){
				PlayMove();
			}
		}
		else{
			if (!silent){
				PlayBump();
			}
		}


	}

	public void ReturnToFirstFocus(){
		focus = firstFocus;
	}

	public void SetPage(UIPage p){
		page = p;
	}

	public void SetCursorToFocus(){
	
		if (leftAlignCursor){
			// A width of 200 puts the cursor 200 × 0.005 + 0.1 = 1.1 units left of the focus.
			cursor.position = (focus.transform.position + new Vector3(-focus.GetComponent<RectTransform>().rect.width*0.005f - 0.1f,0));
		}
		else{
			// A width of 200 and a height of 40 offset the cursor by (1.0, 0.2) from the focus
			// position.
			cursor.position = (focus.transform.position + new Vector3(focus.GetComponent<RectTransform>().rect.width*0.5f * 0.01f, focus.GetComponent<RectTransform>().rect.height * 0.5f * 0.01f));

		}


	}

	public static void PlayForward(){
		aSource.PlayOneShot(cursorForward,0.5f);
	}
	
	public static void PlayBack(){
		aSource.PlayOneShot(cursorBack,0.5f);
	}
	
	public static void PlayMove(){
		// Only PlayMove also assigns the source's clip; PlayOneShot plays the clip it is given
		// either way.
		aSource.clip = cursorMove;
		aSource.PlayOneShot(cursorMove,0.5f);
	}

	public static void PlayBump(){
		aSource.PlayOneShot(cursorBump,0.5f);
	}

}



public class UIPage {

	public UIFocus initialFocus;

}
