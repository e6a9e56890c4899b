using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParryTutorialSequence : MonoBehaviour
{
	public SequencePlayer player;
	public EventSequence sequence_start;
	public EventSequence sequence_success;
	public EventSequence sequence_fail;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Starts the tutorial.
	/// </summary>
	private void StartTutorial()
	{
		// Each switch ends the running sequence and resets triggerCount so the new one starts from
		// its first event.
		player.EndSequence();
		player.currentSequence = sequence_start;
		player.triggerCount = 0;
		player.BeginSequence();
	}

	/// <summary>
	/// Starts the tutorial success.
	/// </summary>
	private void StartTutorialSuccess()
	{
		player.EndSequence();
		player.currentSequence = sequence_success;
		player.triggerCount = 0;
		player.BeginSequence();
	}

	/// <summary>
	/// Starts the tutorial fail.
	/// </summary>
	private void StartTutorialFail()
	{
		player.EndSequence();
		player.currentSequence = sequence_fail;
		player.triggerCount = 0;
		player.BeginSequence();
	}

	/// <summary>
	/// Allows the player control.
	/// </summary>
	private void AllowPlayerControl()
	{
		Engine.player.GetComponent<ArminBehaviour>().playerControl = true;
	}

	/// <summary>
	/// Tests the parry.
	/// </summary>
	private void TestParry()
	{
		// Passes only if the guard animation is playing at the moment of the test.
		if (Engine.player.GetComponent<TelnorixAnimator>().IsPlayingSheet(Engine.player.GetComponent<ArminBehaviour>().s_guard))
		{
			StartTutorialSuccess();
		}
		else
		{
			StartTutorialFail();
		}
	}

	/// <summary>
	/// Reloads the watchtower.
	/// </summary>
	private void ReloadWatchtower()
	{
		StartCoroutine(TransitionToWatchtower());
	}

	/// <summary>
	/// Reloads the tutorial.
	/// </summary>
	private void ReloadTutorial()
	{
		StartCoroutine(TransitionToReset());
	}

	private void FadeInScene()
	{
		GameObject.Find("GameEngine").SendMessage("FadeInScene");
	}

	private void DimScene()
	{
		GameObject.Find("GameEngine").SendMessage("DimScene");
	}

	/// <summary>
	/// Transitions to watchtower.
	/// </summary>
	/// <returns>The to watchtower.</returns>
	private IEnumerator TransitionToWatchtower()
	{
		// Control is removed and the player idles before the fade so no input happens during the
		// 0.3 s before the scene loads.
		Engine.player.GetComponent<ArminBehaviour>().playerControl = false;
		Engine.player.GetComponent<ArminBehaviour>().Idle();

		Engine.FadeOut(true);

		yield return new WaitForSeconds(0.3f);

		// Loaded by scene name; it must be in the build settings.
		SceneManager.LoadScene("04_1_Watchtower_Interior");
	}

	/// <summary>
	/// Transitions to reset.
	/// </summary>
	/// <returns>The to reset.</returns>
	private IEnumerator TransitionToReset()
	{
		Engine.player.GetComponent<ArminBehaviour>().playerControl = false;
		Engine.player.GetComponent<ArminBehaviour>().Idle();

		Engine.FadeOut(true);

		yield return new WaitForSeconds(0.3f);

		SceneManager.LoadScene("04_2_Watchtower_Tutorial");
	}
}
