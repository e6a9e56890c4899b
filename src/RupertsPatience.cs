/*
 * Starts a patience-run-out sequence once a chase has run more than 15 seconds without the
 * sentToButcher or failedToCatchDoggo flags. The object disables itself if meetHugo is set, and a
 * chase already flagged when it starts fails at once.
 */
using UnityEngine;

public class RupertsPatience : MonoBehaviour {

    private float timeAtChaseStart;
    public EventSequence PatienceRunOut;

    private SequencePlayer engineSequencePlayer;

    public QuestFlag chaseFuji;
    public QuestFlag failedToCatchDoggo;
    public QuestFlag sentToButcher;
    public QuestFlag meetHugo;

    void Start () {
        if (GameSystem.data.CheckQuestFlag(meetHugo)) {
            gameObject.SetActive(false);
        } else if (GameSystem.data.CheckQuestFlag(chaseFuji)) {
            GameSystem.data.SetQuestFlag(failedToCatchDoggo, true);
            GetComponent<SequencePlayer>().BeginSequence(PatienceRunOut);
        }
    }
	
	void Update () {
		if (engineSequencePlayer == null) {
            engineSequencePlayer = Engine.systemSequencePlayer;
        }

        // Setting failedToCatchDoggo before starting the sequence makes this check false
        // afterwards, so the sequence starts only once.
        if (GameSystem.data.CheckQuestFlag(chaseFuji) && Time.time - timeAtChaseStart > 15 && !GameSystem.data.CheckQuestFlag(sentToButcher) && !GameSystem.data.CheckQuestFlag(failedToCatchDoggo)) {
            GameSystem.data.SetQuestFlag(failedToCatchDoggo, true);
            GetComponent<SequencePlayer>().BeginSequence(PatienceRunOut);
        }
    }

    public void ChaseStart() {
        timeAtChaseStart = Time.time;
    }
}
