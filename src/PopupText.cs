/*
 * Shows dialogue events as a stack of pooled speech boxes above this object. Each Proceed takes
 * the next box in turn and spawns it on the side opposite facingRight. It then sizes that box's
 * background to its line count, pushes every box up by that height, and fades out the box from two
 * events earlier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupText : MonoBehaviour
{
	public List<PopupTextBox> textBoxes;
	private int index;
	private float margin = 0.04f;
	public bool fadeWithDistance = true;

	private Vector2 left = new Vector2(-0.2f,0);
	private Vector2 right = new Vector2(0.2f,0);

	void Start ()
	{
		for (int i = 0 ; i < textBoxes.Count; i++) {
			textBoxes[i].FadeWithDistance(fadeWithDistance);
		}
	}

	void Update ()
	{
	}

	public void Proceed (GameEvent e)
	{
		index = index+1;
		Vector3 adjust = e.facingRight ? left : right;
		// index is increased before use, so with three boxes the events use boxes 1, 2, 0, 1 in
		// that order.
		int id = index%textBoxes.Count;
		textBoxes[id].Spawn(transform.position + adjust, e.dialogue);
		// Forcing the canvas update refreshes the text's cached generator, so the line count read
		// next matches the text that was just set.
		Canvas.ForceUpdateCanvases();

		int lineCount = textBoxes[id].GetLineCount();
		// Two lines at font size 20 with line spacing 1 give 2 × 0.01 × 20 × 1 + 0.04 = 0.44.
		float diff = lineCount*0.01f*textBoxes[id].text.fontSize*textBoxes[id].text.lineSpacing+margin;
		textBoxes[id].sprite.transform.localScale = new Vector3(textBoxes[id].sprite.transform.localScale.x, (diff-margin/2f)/((textBoxes[id].sprite.sprite.textureRect.height)*0.01f));

		for (int i = 0 ; i < textBoxes.Count; i++) {
			textBoxes[i].MoveUp(diff);
		}

		// The first fade-out happens on the third event, and it hits box (index - 2) mod Count.
		if (index > 2) {
			textBoxes[(index-2)%textBoxes.Count].Despawn();
		}
	}

	public void End ()
	{
		for (int i = 0 ; i < textBoxes.Count; i++) {
			textBoxes[i].Despawn();
		}
	}
}
