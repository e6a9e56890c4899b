/*
 * BookGagStart plays the assigned PlayableDirector, and Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.Playables;

public class GagTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void BookGagStart()
	{
		this.director.Play();
	}

	public PlayableDirector director;
}
