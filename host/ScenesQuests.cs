using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quest levels: the village gate, where a notice starts the quest of Rupert's dog and a door
/// leads on; the square, where Rupert sends Armin after Fuji (who is there only while the quest
/// runs); the watchtower's parry tutorial. And the journal's quest page.
/// </summary>
public static partial class Scenes {

    public const string QuestGate = "04_Quests";
    public const string QuestSquare = "04_Quests_Square";
    public const string WatchtowerInterior = "04_1_Watchtower_Interior";
    public const string WatchtowerTutorial = "04_2_Watchtower_Tutorial";

    static void RegisterQuests() {
        Levels[QuestGate] = BuildQuestGate;
        Levels[QuestSquare] = BuildQuestSquare;
        Levels[WatchtowerInterior] = BuildWatchtowerInterior;
        Levels[WatchtowerTutorial] = BuildWatchtowerTutorial;
    }

    static void BuildQuestGate() {
        Instances(new Color(0.5f, 0.7f, 0.5f), "Music/Quests", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        HubDoorBack(QuestGate, -2);
        Obj("From Square").transform.position = new Vector3(1.2f, -0.34f);
        Door("Door to 04_1_Watchtower_Interior", new Vector2(-3.5f, -0.34f), WatchtowerInterior, "Door to 04_Quests", false);
        Add<GiveFlag>(QuestZone("Notice", 0.8f)).flag = QuestFlagNamed("Fuji Ran Off");
        Door door = Add<Door>(QuestZone("To Square", 1.8f));
        door.sceneName = QuestSquare;
        door.doorName = "From Gate";
    }

    static void BuildQuestSquare() {
        Instances(new Color(0.5f, 0.7f, 0.5f), "Music/Quests", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        Obj("From Gate").transform.position = new Vector3(0, -0.34f);
        Door("Door to 04_Quests", new Vector2(-1.5f, -0.34f), QuestGate, "From Square", false);

        GameObject rupert = QuestZone("Rupert", 1f);
        Label("Name", rupert.transform).text = "Rupert";
        SequencePlayer rupertsPlayer = Add<SequencePlayer>(rupert);
        rupertsPlayer.sequences.Add(QuestSequence("Rupert_Chase"));
        rupertsPlayer.popupText = Popup(rupert);
        RupertsPatience patience = Add<RupertsPatience>(rupert);
        patience.PatienceRunOut = QuestSequence("Rupert_Patience");
        patience.chaseFuji = QuestFlagNamed("Chase Fuji");
        patience.failedToCatchDoggo = QuestFlagNamed("Failed to Catch Fuji");
        patience.sentToButcher = QuestFlagNamed("Sent to Butcher");
        // Fuji caught and Armin sent on to the butcher, the chase is over for good.
        patience.meetHugo = QuestFlagNamed("Sent to Butcher");

        GameObject fuji = QuestZone("Fuji", 3f);
        Label("Name", fuji.transform).text = "Fuji";
        Add<GiveFlag>(fuji).flag = QuestFlagNamed("Sent to Butcher");
        QuestToggle toggle = Add<QuestToggle>(fuji);
        toggle.requiredFlags.Add(QuestFlagNamed("Fuji Ran Off"));
        toggle.bannedFlags.Add(QuestFlagNamed("Sent to Butcher"));
    }

    /// <summary>
    /// The watchtower's ground floor: the way back to the village and the door up to the tutorial,
    /// whose success leads back here.
    /// </summary>
    static void BuildWatchtowerInterior() {
        Instances(new Color(0.3f, 0.25f, 0.2f), "Music/Watchtower", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        Door("Door to 04_Quests", new Vector2(-2, -0.34f), QuestGate, "Door to 04_1_Watchtower_Interior", false);
        Door("Door to 04_2_Watchtower_Tutorial", new Vector2(2, -0.34f), WatchtowerTutorial, "Door to 04_1_Watchtower_Interior", false);
    }

    /// <summary>
    /// The tutor's sequence player starts the intro when Armin walks in; the sequences' messages
    /// step the ParryTutorialSequence beside it.
    /// </summary>
    static void BuildWatchtowerTutorial() {
        Instances(new Color(0.3f, 0.25f, 0.2f), "Music/Watchtower", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        Door("Door to 04_1_Watchtower_Interior", new Vector2(-2, -0.34f), WatchtowerInterior, "Door to 04_2_Watchtower_Tutorial", false);
        GameObject tutor = QuestZone("Parry Tutorial", 0.6f);
        SequencePlayer player = Add<SequencePlayer>(tutor);
        player.sequences.Add(QuestSequence("Parry_Intro"));
        player.popupText = Popup(tutor);
        ParryTutorialSequence tutorial = Add<ParryTutorialSequence>(tutor);
        tutorial.player = player;
        tutorial.sequence_start = QuestSequence("Parry_Start");
        tutorial.sequence_success = QuestSequence("Parry_Success");
        tutorial.sequence_fail = QuestSequence("Parry_Fail");
    }

    /// <summary>
    /// The journal's quest page, inactive until a bumper turns to it: eight quest rows (the first
    /// takes the focus), their states and the page count.
    /// </summary>
    static GameObject BuildQuestPage(Transform pages, JournalPageAnimator animator) {
        GameObject page = Obj("Quests", pages);
        page.SetActive(false);
        QuestPage quests = Add<QuestPage>(page);
        quests.animator = animator;
        for (int i = 1; i <= 8; i++) {
            quests.labels.Add(Focus("Quest " + i, page.transform).GetComponent<Text>());
            quests.values.Add(Label("State " + i, page.transform));
        }
        quests.indexLabel = Label("Index", page.transform);
        Add<UIFocusGroup>(page).focus = quests.labels[0].GetComponent<UIFocus>();
        return page;
    }

    /// <summary>
    /// Joins two journal pages as the inspector would: each page's entries fall back on its
    /// UIFocusGroup, whose right bumper turns from the left page to the right one and whose left
    /// bumper turns back.
    /// </summary>
    static void JoinPages(GameObject left, GameObject right) {
        foreach (GameObject page in new[] { left, right }) {
            foreach (UIFocus entry in page.GetComponentsInChildren<UIFocus>(true)) {
                entry.group = page.GetComponent<UIFocusGroup>();
            }
        }
        Wire(left.GetComponent<UIFocusGroup>().rb, () => { left.SetActive(false); right.SetActive(true); });
        Wire(right.GetComponent<UIFocusGroup>().lb, () => { right.SetActive(false); left.SetActive(true); });
    }

    /// <summary>
    /// A trigger box standing on the floor at x, on the Triggers layer.
    /// </summary>
    static GameObject QuestZone(string name, float x) {
        GameObject zone = Obj(name);
        zone.layer = LayerMask.NameToLayer("Triggers");
        zone.transform.position = new Vector3(x, 0);
        BoxCollider2D box = Add<BoxCollider2D>(zone);
        box.isTrigger = true;
        box.size = new Vector2(0.2f, 0.6f);
        return zone;
    }

    static QuestFlag QuestFlagNamed(string name) {
        return Resources.Load<QuestFlag>("Quests/Flags/" + name);
    }

    static EventSequence QuestSequence(string name) {
        return Resources.Load<EventSequence>("Sequences/Quests/" + name);
    }
}
