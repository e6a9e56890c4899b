using UnityEngine;
using UnityEngine.SceneManagement;

public class WarningScript : MonoBehaviour
{

	public string sceneName;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Either the Jump button or the configured jump key loads the scene.
		if (Input.GetButtonDown ("Jump") || Input.GetKeyDown (InputConfig.config.jumpKey)) {
			SceneManager.LoadScene (sceneName);
		}
	}
}
