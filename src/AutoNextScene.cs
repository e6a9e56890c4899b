/*
 * Loads the named scene once more than timeToEnd seconds have passed since the current scene
 * loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoNextScene : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (Time.timeSinceLevelLoad > this.timeToEnd)
		{
			SceneManager.LoadScene(this.sceneName);
		}
	}

	public string sceneName;

	public float timeToEnd;
}
