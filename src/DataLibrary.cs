/*
 * A ScriptableObject asset holding arrays of every item, item sprite, quest, quest flag and
 * design. UpdateAllReferences replaces all five array references at once with the arrays passed
 * in.
 */
using System;
using Insignia;
using UnityEngine;

[Serializable]
public class DataLibrary : ScriptableObject
{
	public void UpdateAllReferences(Item[] allI, Sprite[] allS, Quest[] allQ, QuestFlag[] allQF, Design[] allD)
	{
		this.allItems = allI;
		this.allItemSprites = allS;
		this.allQuests = allQ;
		this.allQuestFlags = allQF;
		this.allDesigns = allD;
	}

	public Item[] allItems;

	public Sprite[] allItemSprites;

	public Quest[] allQuests;

	public QuestFlag[] allQuestFlags;

	public Design[] allDesigns;
}
