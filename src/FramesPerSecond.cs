using UnityEngine;

public class FramesPerSecond : MonoBehaviour
{
	private void Update()
	{
		// Smoothing factor 1 means this is just the last frame's time.
		this.deltaTime += (Time.deltaTime - this.deltaTime) * 1f;
	}

	private void OnGUI()
	{
		int width = Screen.width;
		int height = Screen.height;
		GUIStyle guistyle = new GUIStyle();
		// Text starts at mid-screen, 2% of screen height tall; 1080 px gives 21 px font.
		Rect position = new Rect((float)(width / 2), 0f, (float)width, (float)(height * 2 / 100));
		guistyle.alignment = TextAnchor.UpperLeft;
		guistyle.fontSize = height * 2 / 100;
		guistyle.normal.textColor = new Color(0f, 0f, 0.5f, 1f);
		float num = this.deltaTime * 1000f;
		// 16.7 ms gives about 60 fps.
		float num2 = 1f / this.deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", num, num2);
		GUI.Label(position, text, guistyle);
	}

	private float deltaTime;
}
