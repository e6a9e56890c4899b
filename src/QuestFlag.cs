/*
 * Quest step asset with text and a location, whose serialized private id is reached through GetID
 * and SetID.
 */
using UnityEngine;

[System.Serializable]
public class QuestFlag : ScriptableObject
{
	[SerializeField] private string id;

	public string title;
	public string memo;
	public string hint;
	public Location location;

	public QuestFlag()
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
