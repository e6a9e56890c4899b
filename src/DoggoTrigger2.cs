/*
 * Plays its director when Armin enters after returnToTavern is set and before feedFuji is. The
 * object deactivates itself at Start when that window is not open, and on any frame once feedFuji
 * is set. PlaySequence runs its event sequence through Engine.
 */
using UnityEngine;
using UnityEngine.Playables;

public class DoggoTrigger2 : MonoBehaviour
{
	private void Start()
	{
		if (GameSystem.data.CheckQuestFlag(this.feedFuji) || !GameSystem.data.CheckQuestFlag(this.returnToTavern))
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Checked every frame, so the trigger turns off as soon as feedFuji is set during the
		// scene.
		if (GameSystem.data.CheckQuestFlag(this.feedFuji))
		{
			base.gameObject.SetActive(false);
		}
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (Engine.IsArmin(collision) && GameSystem.data.CheckQuestFlag(this.returnToTavern) && !GameSystem.data.CheckQuestFlag(this.feedFuji))
		{
			this.director.Play();
		}
	}

	public void PlaySequence()
	{
		Engine.PlaySequence(this.mySequence);
	}

	public EventSequence mySequence;

	public PlayableDirector director;

	public QuestFlag feedFuji;

	public QuestFlag returnToTavern;
}
