/*
 * An asset that holds an ordered list of GameEvents together with trigger, repeat, quest-flag,
 * scene and player-control settings. Its methods swap an event with a neighbour, insert a clone
 * before the original, and look events up by index.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class EventSequence : ScriptableObject {

	[SerializeField]
	public List<GameEvent> events;

    public bool triggerOnCollision;
    public bool repeatable;

	public string requiredQuestFlag;
	public string questFlag;

    public QuestFlag requiredFlag;
    public QuestFlag givenFlag;

	public string loadScene;

	public bool allowPlayerControl;

	public void Setup() {
		events = new List<GameEvent>();
	}

	public void MoveUp(GameEvent e) {
		// An event that is first, or not in the list (index -1), is left where it is.
		if (events.IndexOf (e) > 0) {
			int index = events.IndexOf (e);
			GameEvent other = events [index - 1];
			events [index - 1] = e;
			events [index] = other;
		}
	}

	public void MoveDown(GameEvent e) {
		if (events.IndexOf (e) < events.Count - 1) {
			int index = events.IndexOf (e);
			GameEvent other = events [index + 1];
			events [index + 1] = e;
			events [index] = other;
		}
	}

	/// <summary>
	/// The copy is inserted at the original's index, so the original moves down one place.
	/// </summary>
	public void Clone(GameEvent e, GameEvent e2) {
		if (events.Contains (e)) {
			e2 = e.Clone (e2);
			events.Insert (events.IndexOf (e), e2);
        }
	}

	public int Size() {
		return events.Count;
	}

	public GameEvent Get(int i) {
		// An index at or past the end logs and returns null.
		if (i < events.Count) {
			return (events [i]);
		}
		Debug.Log ("out of range");
		return null;
	}

	public int IndexOf(GameEvent e) {
		return (events.IndexOf (e));
	}
}
