/*
 * Pushes this scene's background colour, music and alternate camera focus to GameSystem when the
 * scene starts.
 */
using UnityEngine;

public class SceneInstances : MonoBehaviour
{
    public Color backgroundColour;
    public AudioClip music;
    public Transform altCameraFocus;
    public bool resetMusic;

    void Start () {
        GameSystem.SetBackgroundColour(backgroundColour);
        GameSystem.SetMusic(music, resetMusic);
        GameSystem.SetAltCameraFocus(altCameraFocus);
    }
	
	void Update () {
		
	}
}
