/*
 * Starts a PlayableDirector when Armin enters this trigger while the commotion flag is unset.
 * PlaySequence runs the tavern event sequence through Engine, and SetCameraToDoggo focuses the
 * camera on the dog transform.
 */
using UnityEngine;
using UnityEngine.Playables;

public class DoggoTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		// Every entry while the flag is still unset starts the director again.
		if (Engine.IsArmin(collision) && !GameSystem.data.CheckQuestFlag(this.commotionFlag))
		{
			this.director.Play();
		}
	}

	public void PlaySequence()
	{
		Engine.PlaySequence(this.doggoInTavern);
	}

	public void SetCameraToDoggo()
	{
		Engine.camera.GetComponent<CameraScript>().Focus(this.doggo);
	}

	public EventSequence doggoInTavern;

	public PlayableDirector director;

	public Transform doggo;

	public QuestFlag commotionFlag;
}
