/*
 * Keeps one persistent game-wide object that owns the static GameData save state, the shared
 * DataLibrary and the detection of gamepad versus keyboard input. Awake sets the static library
 * before it builds GameData, because the GameData constructor reads GameSystem.sLib to fill its
 * item, design and quest tables. SaveGame copies the quest and design logs, which are keyed by
 * library objects and marked NonSerialized, into string-keyed dictionaries and writes everything
 * with BinaryFormatter. LoadGame reads the file back, and PopulateGameData rebuilds the
 * object-keyed logs from it. Every Awake calls InitialiseLevel, so ResetLevel can roll the
 * inventory and string flags back to how they were when the level began.
 */
using Insignia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityStandardAssets.CrossPlatformInput;

public class GameSystem : MonoBehaviour
{
    /// <summary>
    /// Singleton instance. The first GameSystem to wake claims it, and any later copy destroys
    /// itself.
    /// </summary>
    public static GameSystem system;
    public static GameData data;
    public DataLibrary library;
    /// <summary>
    /// Static copy of the inspector library. Awake sets it before constructing GameData, whose
    /// constructor iterates it.
    /// </summary>
    public static DataLibrary sLib;

    /// <summary>
    /// Unscaled time of the last save or load, which SaveGame uses to add the elapsed span to
    /// playTime. For example, saves at 100 s and then at 160 s add 60 s.
    /// </summary>
    public static float timeSinceSave;

    public List<Sprite> keyCodeSprites;
    public static List<Sprite> keyCodeSpritesStatic;
    public static Dictionary<InputConfig.InputButton, Sprite> buttonToSpriteDictionary;
    public List<Sprite> buttonSprites;
    public static List<Sprite> buttonSpritesStatic;
    public static Dictionary<KeyCode, Sprite> keyCodeToSpriteDictionary;

    /// <summary>
    /// Set true by the latest gamepad input and false by the latest configured keyboard key, and
    /// recomputed every Update.
    /// </summary>
    public static bool usingGamepad;
    /// <summary>
    /// True only on the frame in which usingGamepad flipped, so readers can react once per switch.
    /// </summary>
    public static bool inputChanged;

    private void OnSceneLoaded(Scene s, LoadSceneMode m)
    {
    }

    private void Awake()
    {
        // Runs for every instance, including a duplicate about to be destroyed, so every scene
        // load starts at normal speed.
        Time.timeScale = 1;
        if (system == null)
        {
            DontDestroyOnLoad(gameObject);
            system = this;
            // Must come before new GameData(), because that constructor reads sLib.
            sLib = library;
            data = new GameData();
            timeSinceSave = Time.unscaledTime;

            InputConfig.LoadConfig();
        }
        else if (system != this)
        {
            // A duplicate from a newly loaded scene removes itself. Execution still continues to
            // InitialiseLevel below for the shared static data.
            Destroy(gameObject);
        }

        // Runs on every Awake and snapshots the inventory, collected totals and string flags as
        // the level begins, for ResetLevel.
        data.InitialiseLevel();
    }

    private void Start()
    {
        keyCodeSpritesStatic = keyCodeSprites;
        buttonSpritesStatic = buttonSprites;
        SceneManager.sceneLoaded += OnSceneLoaded;
        // The prompt lookup tables are built after the static sprite lists above have been
        // assigned.
        keyCodeToSpriteDictionary = ButtonPromptManager.GetKeyCodeDictionary();
        buttonToSpriteDictionary = ButtonPromptManager.GetButtonSpriteDictionary();
    }

    private void FixedUpdate()
    {
        // Engine.fixedFrameTicker stays true from a physics step until the next LateUpdate, so
        // Update code in the same frame can tell a fixed step ran. fixedFrameCount counts physics
        // steps.
        Engine.fixedFrameTicker = true;
        Engine.fixedFrameCount += 1;
    }
    private void LateUpdate()
    {
        // Cleared after all Updates, so the flag covers only frames that had a FixedUpdate.
        Engine.fixedFrameTicker = false;
    }

    private void Update()
    {
        // Comparing the value before and after detection raises inputChanged for exactly one frame
        // per switch.
        bool wasUsingGamepad = usingGamepad;
        CheckInputIsGamepad();
        inputChanged = usingGamepad != wasUsingGamepad;
    }

    public static void SaveGame()
    {
        // Adds the time played since the last save or load, then restarts the interval.
        data.playTime += Time.unscaledTime - timeSinceSave;
        timeSinceSave = Time.unscaledTime;
        data.scene = SceneManager.GetActiveScene().name;
        // The object-keyed logs are not serialized, so each save copies them into fresh string-ID
        // dictionaries. A repeated ID would make Add throw.
        data.sQuests = new Dictionary<string, QuestStatus>();
        data.sQuestFlags = new Dictionary<string, bool>();
        foreach (KeyValuePair<Quest, QuestStatus> q in data.questLog)
        {
            data.sQuests.Add(q.Key.GetID(), q.Value);
        }
        foreach (KeyValuePair<QuestFlag, bool> f in data.questFlagLog)
        {
            data.sQuestFlags.Add(f.Key.GetID(), f.Value);
        }
        // designsDocumented is NonSerialized itself, so a copy is stored in the serialized field.
        data.sDesigns = new Dictionary<string, Design.Status>(data.designsDocumented);
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites any earlier save at this path.
        FileStream f_save = File.Create(Application.persistentDataPath + "/playerinfo.dat");
        // Serializes the whole GameData graph, including inventory and the level-start snapshot
        // fields.
        bf.Serialize(f_save, data);
        f_save.Close();
    }

    public static void LoadGame()
    {
        // Without a save file, the current data is left unchanged.
        if (File.Exists(Application.persistentDataPath + "/playerinfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream f_save = File.Open(Application.persistentDataPath + "/playerinfo.dat", FileMode.Open);
            // Replaces the static data object. BinaryFormatter skips the constructor, so the
            // NonSerialized fields stay null until PopulateGameData runs.
            data = (GameData)bf.Deserialize(f_save);
            f_save.Close();
            // A scene load is requested only for a non-empty name. Unity performs it later, so
            // PopulateGameData below still runs on the loaded data first.
            if (!string.IsNullOrEmpty(data.scene))
            {
                Time.timeScale = 1;
                SceneManager.LoadScene(data.scene);
            }
            timeSinceSave = Time.unscaledTime;
            // Rebuilds the object-keyed logs. Every saved ID must still exist in the library, or
            // the lookup throws.
            data.PopulateGameData();
        }
    }

    public static void SetBackgroundColour(Color b)
    {
        // Needs a camera tagged MainCamera to exist.
        Camera.main.backgroundColor = b;
    }

    public static void SetMusic(AudioClip a, bool resetMusic)
    {
        // Looks up an object named Music on each call, and that object must carry an AudioSource.
        AudioSource s = GameObject.Find("Music").GetComponent<AudioSource>();

        // Playback restarts only when the clip differs, so the same track keeps playing across
        // calls. A null clip leaves playback as it is.
        if (a != null && s.clip != a)
        {
            s.clip = a;
            s.Play();
        }

        // The reset runs after the switch above, so passing a clip with resetMusic true ends in
        // silence.
        if (resetMusic)
        {
            s.clip = null;
            s.Stop();
        }
    }

    public static void SetAltCameraFocus(Transform t)
    {
        // Does nothing while Engine has no camera registered.
        if (Engine.camera != null)
        {
            Engine.camera.GetComponent<CameraScript>().focus = t;
        }
    }

    public static void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Gamepad buttons and stick axes set the flag first, and configured keyboard keys are checked
    /// after, so the keyboard wins when both happen in one frame. For example, pressing the Jump
    /// button and upKey together leaves it false.
    /// </summary>
    private void CheckInputIsGamepad()
    {
        if (Input.GetButtonDown("Jump"))
        {
            usingGamepad = true;
        }
        else if (Input.GetButtonDown("Attack"))
        {
            usingGamepad = true;
        }
        else if (Input.GetButtonDown("Roll"))
        {
            usingGamepad = true;
        }
        else if (Input.GetButtonDown("Special"))
        {
            usingGamepad = true;
        }
        else if (Input.GetButtonDown("RB"))
        {
            usingGamepad = true;
        }
        else if (Input.GetButtonDown("LB"))
        {
            usingGamepad = true;
        }
        else if (Input.GetButtonDown("Start"))
        {
            usingGamepad = true;
        }
        else if (Mathf.Abs(CrossPlatformInputManager.GetAxisRaw("Vertical")) > 0.1f)
        {
            usingGamepad = true;
        }
        else if (Mathf.Abs(CrossPlatformInputManager.GetAxisRaw("Horizontal")) > 0.1f)
        {
            usingGamepad = true;
        }

        // Keyboard inputs will reset it back to false
        if (Input.GetKeyDown(InputConfig.config.upKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.downKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.leftKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.rightKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.jumpKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.attackKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.rollKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.specialKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.menuKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.spellsKey))
        {
            usingGamepad = false;
            return;
        }

        if (Input.GetKeyDown(InputConfig.config.rationsKey))
        {
            usingGamepad = false;
            return;
        }
    }
}

/// <summary>
/// Serialized with BinaryFormatter. Fields marked NonSerialized are rebuilt by PopulateGameData
/// after a load.
/// </summary>
[System.Serializable]
public class GameData
{
    public int totalMoney;
    public float totalEnergy;
    public int money;
    public float playTime;
    public float deaths;
    public List<InventoryItem> inventory;
    /// <summary>
    /// Running total added per item name. RemoveFromInventory never lowers it, so it counts what
    /// was collected, not what is held.
    /// </summary>
    private Dictionary<string, int> itemsCollected;
    public Dictionary<string, bool> questFlags;
    /// <summary>
    /// The last item collected for the first time.
    /// </summary>
    public ItemData newItem;
    public string scene;
    [System.NonSerialized]
    public Dictionary<string, Item> allItemsByName;

    /// <summary>
    /// Snapshot fields, filled by InitialiseLevel and restored by ResetLevel.
    /// </summary>
    public List<InventoryItem> oldInventory;
    private Dictionary<string, int> oldItemsCollected;
    public Dictionary<string, bool> oldQuestFlags;

    [System.NonSerialized]
    public Dictionary<string, Design.Status> designsDocumented;
    [System.NonSerialized]
    public Dictionary<Quest, QuestStatus> questLog;
    [System.NonSerialized]
    public Dictionary<QuestFlag, bool> questFlagLog;

    /// <summary>
    /// String-keyed mirrors of the NonSerialized logs, filled by SaveGame and read by
    /// PopulateGameData.
    /// </summary>
    public Dictionary<string, Design.Status> sDesigns;
    public Dictionary<string, QuestStatus> sQuests;
    public Dictionary<string, bool> sQuestFlags;

    public GameData()
    {
        inventory = new List<InventoryItem>();
        itemsCollected = new Dictionary<string, int>();
        questLog = new Dictionary<Quest, QuestStatus>();
        questFlagLog = new Dictionary<QuestFlag, bool>();
        questFlags = new Dictionary<string, bool>();
        scene = " ";
        allItemsByName = new Dictionary<string, Item>();
        // Requires GameSystem.sLib to be set. A repeated item name makes Add throw.
        foreach(Item i in GameSystem.sLib.allItems)
        {
            allItemsByName.Add(i.itemName, i);
        }

        oldInventory = new List<InventoryItem>();
        oldItemsCollected = new Dictionary<string, int>();
        oldQuestFlags = new Dictionary<string, bool>();

        designsDocumented = new Dictionary<string, Design.Status>();
        foreach (Design d in GameSystem.sLib.allDesigns)
        {
            // Designs are keyed by their output item's name, and every one starts as Unknown.
            designsDocumented.Add(d.output.itemName, Design.Status.Unknown);
        }
        foreach (Quest q in GameSystem.sLib.allQuests)
        {
            questLog.Add(q, QuestStatus.Unknown);
        }
        foreach (QuestFlag qf in GameSystem.sLib.allQuestFlags)
        {
            questFlagLog.Add(qf, false);
        }
        playTime = 0;
        money = 0;
        deaths = 0;
    }

    /// <summary>
    /// Starts a quest when its first flag is set while it is still Unknown, and completes it
    /// whenever its last flag is set. A single-flag quest does both in one call. Every quest needs
    /// at least one flag.
    /// </summary>
    public void CheckQuestStatus(QuestFlag qf)
    {
        foreach (Quest q in GameSystem.sLib.allQuests)
        {
            if (q.flags[0] == qf)
            {
                if (questLog[q].Equals(QuestStatus.Unknown))
                {
                    questLog[q] = QuestStatus.Started;
                    Engine.StartQuest(q);
                }
            }

            if (q.flags[q.flags.Length - 1] == qf)
            {
                // Completion is set whatever the current status is.
                questLog[q] = QuestStatus.Completed;
                Engine.CompleteQuest(q);
            }
        }
    }

    /// <summary>
    /// Flags missing from the log are ignored. Only setting a flag true runs the quest checks and
    /// the prompt refresh.
    /// </summary>
    public void SetQuestFlag(QuestFlag qf, bool v)
    {
        if (questFlagLog.ContainsKey(qf))
        {
            questFlagLog[qf] = v;
            if (v)
            {
                CheckQuestStatus(qf);
                Engine.RefreshQuestPrompts();
            }
        }
    }

    public bool CheckQuestFlag(QuestFlag q)
    {
        // A null or unlisted flag reads as false.
        if (q != null && questFlagLog.ContainsKey(q))
        {
            return questFlagLog[q];
        }

        return false;
    }

    public void AddQuestFlag(string s, bool b)
    {
        // Only new keys are added; an existing key keeps its value.
        if (!questFlags.ContainsKey(s))
        {
            questFlags.Add(s, b);
            Engine.RefreshQuestPrompts();
        }
    }
    public void SetQuestFlag(string s, bool b)
    {
        // An existing key is updated silently. Only adding a new key refreshes prompts.
        if (questFlags.ContainsKey(s))
        {
            questFlags[s] = b;
        }
        else
        {
            questFlags.Add(s, b);
            Engine.RefreshQuestPrompts();
        }
    }

    public bool CheckQuestFlag(string s)
    {
        if (questFlags.ContainsKey(s))
            return questFlags[s];

        return false;
    }

    /// <summary>
    /// Matches stacks by item name. A matching stack grows by quantity; otherwise a new stack is
    /// appended. The first collection of a name stores it in newItem and calls SetupItemSequence.
    /// </summary>
    public void AddToInventory(ItemData item, int quantity)
    {
        bool alreadyExists = false;
        for (int i = 0; i < inventory.Count; i++)
        {
            if (item.itemName.Equals(inventory[i].item.itemName))
            {
                inventory[i].Add(quantity);
                alreadyExists = true;
                break;
            }
        }
        if (!alreadyExists)
        {
            inventory.Add(new InventoryItem(item, quantity));
        }
        if (!itemsCollected.ContainsKey(item.itemName))
        {
            itemsCollected.Add(item.itemName, quantity);
            Engine.SetupItemSequence(item);
            newItem = item;
        }
        else
        {
            // Repeat collections only add to the running total.
            itemsCollected[item.itemName] += quantity;
        }
    }

    public void AddToInventory(ItemData item)
    {
        AddToInventory(item, 1);
    }

    /// <summary>
    /// Scans backward and stops at the first stack with the item's name. If that stack reaches zero
    /// or below, it is removed. Returns false when no stack has the name.
    /// </summary>
    public bool RemoveFromInventory(ItemData item, int quantity)
    {
        for (int i = inventory.Count - 1; i >= 0; i--)
        {
            if (item.itemName.Equals(inventory[i].item.itemName))
            {
                inventory[i].Remove(quantity);
                if (inventory[i].Count() <= 0)
                {
                    inventory.Remove(inventory[i]);
                }
                return true;
            }
        }
        return false;
    }

    public bool RemoveFromInventory(ItemData item)
    {
        return RemoveFromInventory(item, 1);
    }

    public bool FindItem(ItemData item)
    {
        // Reports whether the name was ever collected, not whether it is held now.
        return itemsCollected.ContainsKey(item.itemName);
    }

    public int CountItem(ItemData item)
    {
        // Returns the collected total, not the current stack size.
        if (itemsCollected.ContainsKey(item.itemName))
        {
            return itemsCollected[item.itemName];
        }
        else
        {
            return 0;
        }
    }

    public int CountItem(string name)
    {
        if (itemsCollected.ContainsKey(name))
        {
            return itemsCollected[name];
        }
        else
        {
            return 0;
        }
    }

    public void ConsumeItem(ItemData item)
    {
        // The item's effect runs only if a unit was actually removed.
        if (RemoveFromInventory(item))
            Engine.UseItem(item);
    }

    /// <summary>
    /// Maps saved string IDs back to library objects. The rebuilt logs hold exactly the saved
    /// entries, and each saved ID must exist in the library.
    /// </summary>
    public void PopulateGameData()
    {
        Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
        Dictionary<string, QuestFlag> flags = new Dictionary<string, QuestFlag>();
        foreach (Quest q in GameSystem.sLib.allQuests)
        {
            quests.Add(q.GetID(), q);
        }
        foreach (QuestFlag f in GameSystem.sLib.allQuestFlags)
        {
            flags.Add(f.GetID(), f);
        }

        questLog = new Dictionary<Quest, QuestStatus>();
        foreach (KeyValuePair<string, QuestStatus> q in sQuests)
        {
            questLog.Add(quests[q.Key], q.Value);
        }
        questFlagLog = new Dictionary<QuestFlag, bool>();
        foreach (KeyValuePair<string, bool> f in sQuestFlags)
        {
            questFlagLog.Add(flags[f.Key], f.Value);
        }
        allItemsByName = new Dictionary<string, Item>();
        foreach (Item i in GameSystem.sLib.allItems)
        {
            allItemsByName.Add(i.itemName, i);
        }
        designsDocumented = new Dictionary<string, Design.Status>(sDesigns);
    }

    public void InitialiseLevel()
    {
        // Taken at level start. Inventory entries are cloned, so later stack changes leave this
        // snapshot as it is.
        oldQuestFlags = new Dictionary<string, bool>(questFlags);
        oldItemsCollected = new Dictionary<string, int>(itemsCollected);
        oldInventory = inventory.ConvertAll(i => new InventoryItem(i.item, i.quantity));
    }

    public void ResetLevel()
    {
        // Restores the level-start flags, totals and inventory. questLog, questFlagLog, money and
        // designs are left unchanged.
        questFlags = new Dictionary<string, bool>(oldQuestFlags);
        itemsCollected = new Dictionary<string, int>(oldItemsCollected);
        // The list is new, but it holds the snapshot's own InventoryItem objects.
        inventory = new List<InventoryItem>(oldInventory);
    }

    /// <summary>
    /// With hardCopy true it returns new InventoryItem objects. With false it returns the live
    /// ones, so changing them changes the inventory.
    /// </summary>
    public List<InventoryItem> GetAllInventoryItemsOfType(Item.ItemType t, bool hardCopy)
    {
        List<InventoryItem> listByType = new List<InventoryItem>();

        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].item.kind.Equals(t))
            {
                if (hardCopy)
                {
                    listByType.Add(new InventoryItem(inventory[i].item, inventory[i].quantity));
                }
                else
                {
                    listByType.Add(inventory[i]);
                }
            }
        }

        return listByType;
    }

    /// <summary>
    /// Returns the output of the first design that is not Unknown and whose requirements match the
    /// given items. For each requirement, it removes from a copy the first given item whose library
    /// Item equals it. A match needs an empty copy and equal counts. For example, requirements [A,
    /// B] with items [B, A] remove both, and 2 equals 2, so it matches.
    /// </summary>
    public Item GetDesignMatch(List<ItemData> items)
    {
        List<ItemData> copy;
        foreach (Design d in GameSystem.sLib.allDesigns)
        {
            if (!designsDocumented[d.output.itemName].Equals(Design.Status.Unknown))
            {
                copy = HardCopyItems(items);
                foreach (Item r in d.requirements)
                {
                    foreach (ItemData i in items)
                    {
                        // Every given item's name must exist in allItemsByName, or the lookup
                        // throws.
                        if (r == allItemsByName[i.itemName])
                        {
                            copy.Remove(i);
                            break;
                        }
                    }
                }
                if (copy.Count == 0 && d.requirements.Count == items.Count)
                {
                    return d.output;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list holding the same ItemData references, so removing from it leaves the input
    /// list intact.
    /// </summary>
    public List<ItemData> HardCopyItems(List<ItemData> list)
    {
        List<ItemData> newList = new List<ItemData>();

        foreach (ItemData i in list)
        {
            newList.Add(i);
        }

        return newList;
    }
}
