/*
 * Shows the last frame's time in milliseconds and the matching frames per second as an on-screen
 * label.
 */
using UnityEngine;

public class FramesPerSecond : MonoBehaviour
{
	private void Update()
	{
		// With a factor of 1, this step sets deltaTime to the latest frame's delta, so the readout
		// is not smoothed.
		this.deltaTime += (Time.deltaTime - this.deltaTime) * 1f;
	}

	private void OnGUI()
	{
		int width = Screen.width;
		int height = Screen.height;
		GUIStyle style = new GUIStyle();
		// The label starts at mid-width, with text 2% of the screen height. For example, a height
		// of 1080 gives 21 pixels.
		Rect position = new Rect(width / 2, 0f, width, height * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = height * 2 / 100;
		style.normal.textColor = new Color(0f, 0f, 0.5f, 1f);
		float msec = this.deltaTime * 1000f;
		float fps = 1f / this.deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(position, text, style);
	}

	private float deltaTime;
}
