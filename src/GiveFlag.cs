/*
 * Sets the quest flag when Armin enters the trigger, and does nothing if the flag is already set.
 */
using UnityEngine;

public class GiveFlag : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnTriggerEnter2D(Collider2D col)
	{
		if (Engine.IsArmin(col) && !GameSystem.data.CheckQuestFlag(this.flag))
		{
			GameSystem.data.SetQuestFlag(this.flag, true);
		}
	}

	public QuestFlag flag;
}
