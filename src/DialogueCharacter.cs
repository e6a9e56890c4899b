/*
 * Holds a character's name and portrait sprites, and picks a portrait by emotion or by raw index.
 */
using UnityEngine;

[System.Serializable]
public class DialogueCharacter : ScriptableObject
{
	public string characterName;
	public Sprite[] portraits;

	public enum Emotion{Neutral,Happy,Keen,Angry,Confused,Sad,Devastated}

	public DialogueCharacter()
	{

	}

	/// <summary>
	/// Each emotion maps to the portrait at its declaration position, from Neutral at 0 to
	/// Devastated at 6, so portraits needs seven entries.
	/// </summary>
	public Sprite GetPortrait(Emotion e)
	{
		if(e.Equals(Emotion.Neutral))
		{
			return portraits[0];
		}
		else if(e.Equals(Emotion.Happy))
		{
			return portraits[1];
		}
		else if(e.Equals(Emotion.Keen))
		{
			return portraits[2];
		}
		else if(e.Equals(Emotion.Angry))
		{
			return portraits[3];
		}
		else if(e.Equals(Emotion.Confused))
		{
			return portraits[4];
		}
		else if(e.Equals(Emotion.Sad))
		{
			return portraits[5];
		}
		else if(e.Equals(Emotion.Devastated))
		{
			return portraits[6];
		}
		else
		{
			return portraits[0];
		}
	}

	/// <summary>
	/// An index at or past Length falls back to portraits[0]. For example, 9 with seven portraits
	/// returns portraits[0].
	/// </summary>
	public Sprite GetPortrait(int i)
	{
		if(i < portraits.Length)
		{
			return portraits[i];
		}
		else
		{
			return portraits[0];
		}
	}
}
