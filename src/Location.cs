/*
 * Named location asset that holds only a title.
 */
using UnityEngine;

[System.Serializable]
public class Location : ScriptableObject
{
	public string title;

	public Location()
	{

	}
}
