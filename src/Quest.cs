/*
 * Quest asset whose serialized private id is read and written only through GetID and SetID.
 */
using UnityEngine;

[System.Serializable]
public class Quest : ScriptableObject
{
	[SerializeField] private string id;

	public bool mainQuest;
	public string title;
	public QuestFlag[] flags;

	public Quest()
	{

	}

	public void SetID(string id_)
	{
		id = id_;
	}

	public string GetID()
	{
		return id;
	}

}
