/*
 * Types the text of a dialogue GameEvent into a text area one character at a time, then waits for
 * the proceed input before telling the SequencePlayer to go to the next event. When Play starts
 * from Stopped it opens the page and the speaker's bookmark; when it starts from Ready it moves
 * focus between the bookmarks. Update advances one character every third frame, lets the fast flag
 * show the rest of the line at once, and shows the button prompt only while Waiting. Stop closes
 * the page and both bookmarks, while Pause only clears the text and dims the bookmarks.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueEngine : MonoBehaviour
{
	public enum DialogueState {
		Stopped, Playing, Waiting, Ready
	}
	public DialogueState state;
	private Text t;
	private Text n;
	private GameEvent dialogue;
	private SequencePlayer sequencePlayer;
	private int nextChar;

	private string leftName;
	private string rightName;

	public Camera cam;

	public GameObject leftBookmark;
	public GameObject rightBookmark;
    public GameObject buttonPrompt;

	public void Start ()
	{
		cam = FindObjectOfType<Camera>();
		leftBookmark = GameObject.Find("Left_Bookmark");
		rightBookmark = GameObject.Find("Right_Bookmark");
		t = GameObject.Find("TextArea").GetComponent<Text>();
		n = GameObject.Find("NameLabel").GetComponent<Text>();
	}

	public void Update ()
	{
		// One character every third frame gives about 20 characters a second at 60 frames per
		// second.
		if (state.Equals(DialogueState.Playing) && Time.frameCount % 3 == 0) {
			Advance();
		}
		// Ready is set before GoToNext is called; Play treats Ready as a change of speaker and
		// Stopped as a fresh opening.
		if (Engine.DoProceed() && state.Equals(DialogueState.Waiting)) {
			state = DialogueState.Ready;
			sequencePlayer.GoToNext();
		} else if (Engine.fast && nextChar > 2 && state.Equals(DialogueState.Playing)) {
			AdvanceToNext();
		}

        if (state == DialogueState.Waiting)
        {
            buttonPrompt.SetActive(true);
        }
        else {
            buttonPrompt.SetActive(false);
        }
	}

	public void Play(SequencePlayer s, GameEvent g)
	{
		sequencePlayer = s;
		if (g.kind.Equals(GameEvent.EventKind.Dialogue)) {
			dialogue = g;
			nextChar = 0;
			n.text = g.dialogueCharacter.characterName + ":";
			if (state.Equals(DialogueState.Stopped))
			{
				cam.GetComponentInChildren<Page>().Open();
				// A speaker facing right is shown on the left bookmark.
				if (dialogue.facingRight) {
					leftBookmark.GetComponent<Bookmark>().Open();
					leftBookmark.GetComponent<Bookmark>().Focus();
					leftBookmark.GetComponent<Bookmark>().AssignCharacter(dialogue.dialogueCharacter.GetPortrait(dialogue.emotion));
				} else {
					rightBookmark.GetComponent<Bookmark>().Open();
					rightBookmark.GetComponent<Bookmark>().Focus();
					rightBookmark.GetComponent<Bookmark>().AssignCharacter(dialogue.dialogueCharacter.GetPortrait(dialogue.emotion));
				}
			} else if (state.Equals(DialogueState.Ready)) {
				if (dialogue.facingRight) {
					leftBookmark.GetComponent<Bookmark>().Focus();
					rightBookmark.GetComponent<Bookmark>().Unfocus();
					leftBookmark.GetComponent<Bookmark>().AssignCharacter(dialogue.dialogueCharacter.GetPortrait(dialogue.emotion));
				} else {
					rightBookmark.GetComponent<Bookmark>().Focus();
					leftBookmark.GetComponent<Bookmark>().Unfocus();
					rightBookmark.GetComponent<Bookmark>().AssignCharacter(dialogue.dialogueCharacter.GetPortrait(dialogue.emotion));
				}
			}
			// Every dialogue event ends in Playing; if the engine was Playing or Waiting, the
			// bookmarks stay as they were.
			state = DialogueState.Playing;
		} else {
			Debug.Log("Non Dialogue Type");
			return;
		}
	}

	public void Advance ()
	{
		// nextChar counts the characters already shown, so a line of n characters reaches Waiting
		// on the call after the nth.
		if (nextChar < dialogue.dialogue.Length) {
			nextChar++;
			Output(nextChar);
		} else {
			state = DialogueState.Waiting;
		}
	}
	public void AdvanceToNext ()
	{
		t.text = dialogue.dialogue;
		nextChar = dialogue.dialogue.Length;
	}
	void Output (int ch)
	{
		// Text is shown in 200-character pages: at character 450 the start is 400, showing
		// characters 400 to 449; the 200th character still ends the first page.
		int stepSize = (ch-1)/200;
		int start = 200*stepSize;
		t.text = dialogue.dialogue.Substring(start,ch-start);
	}

	public void Clear()
	{
		t.text = " ";
		n.text = " ";
	}
	public void SetDialogue (GameEvent g)
	{
		if (g.kind.Equals(GameEvent.EventKind.Dialogue)) {
			dialogue = g;
		}
	}

	public void Stop()
	{
		state = DialogueState.Stopped;
		Clear();
		cam.GetComponentInChildren<Page>().Close();
		leftBookmark.GetComponent<Bookmark>().Close();
		rightBookmark.GetComponent<Bookmark>().Close();
	}
	public void Pause ()
	{
		// Pause leaves state unchanged, so if the engine was Playing, Update keeps typing into the
		// cleared text area.
		Clear();
		leftBookmark.GetComponent<Bookmark>().Unfocus();
		rightBookmark.GetComponent<Bookmark>().Unfocus();
	}
}
