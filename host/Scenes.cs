using System;
using System.Collections.Generic;
using System.Reflection;
using Retro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes as the game's scene files would hold them, built in code with just the fields the
/// scripts read: the title, the controls screen, and every other name as a gameplay scene. The host
/// and the tests build their scenes through these.
/// </summary>
public static partial class Scenes {

    public const string Title = "00_Title";
    public const string Controls = "00a_Controls";
    public const string FirstLevel = "01_Start";

    /// <summary>
    /// What each gameplay scene holds besides the parts every gameplay scene has; a scene not
    /// listed gets a plain floor.
    /// </summary>
    public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();

    /// <summary>
    /// The hub's doors, beyond x 20 so they stay clear of its course: each door's name, x, the
    /// scene it leads to and the door there that Armin arrives at.
    /// </summary>
    static readonly List<(string door, float x, string scene, string arrive)> HubDoors = new List<(string, float, string, string)> {
        ("Door to 02_Doors", 21, DoorsLevel, "Door to 01_Start"),
        ("Door to 05_Loot", 23, LootLevel, "Door to 01_Start"),
        ("Door to 07b_Enemies", 24, EnemiesLevel2, "Door to 01_Start"),
        ("Door to 06_Forge", 25, ForgeLevel, "Door to 01_Start"),
        ("Door to 02_Interaction", 26, Interaction, "Door to 01_Start"),
        ("Door to 03_Town", 27, Town, "Door to 01_Start"),
        ("Door to 04_Quests", 28, QuestGate, "Door to 01_Start"),
        ("Door to 07_Enemies", 29, EnemiesLevel, "Door to 01_Start"),
        ("Door to 08_Athenaeum_Battle", 30, BossLevel, "Door to 01_Start"),
        ("Door to 10_Developer", 31, DeveloperLevel, "Door to 01_Start"),
        ("Door to 02_Prologue", 32, Prologue, "Door to 01_Start"),
        ("Door to 07_Athenaeum_Hall", 33, AthenaeumHall, "Door to 01_Start"),
    };

    /// <summary>
    /// The way back to the hub from a level that the hub's doors reach.
    /// </summary>
    static void HubDoorBack(string level, float x) {
        Door("Door to 01_Start", new Vector2(x, -0.34f), FirstLevel, "Door to " + level, false);
    }

    public static void Register() {
        Player.RegisterScene(Title, BuildTitle);
        Player.RegisterScene(Controls, BuildControls);
        Player.RegisterOtherScenes(BuildGameplay);
        RegisterQuests();
        Levels[DoorsLevel] = BuildDoorsLevel;
        Levels[LootLevel] = BuildLoot;
        Levels[Interaction] = BuildInteraction;
        Levels[FirstLevel] = BuildStart;
        RegisterNpcs();
        Levels[EnemiesLevel2] = BuildEnemies2;
        RegisterEnemies();
        Levels[ForgeLevel] = BuildForgeLevel;
        Levels[BossLevel] = BuildBoss;
        Levels[DemoEnd] = BuildDemoEnd;
        Levels[DeveloperLevel] = BuildDeveloper;
    }

    // ================================================================ the title

    static void BuildTitle() {
        AddGameSystem(Obj("GameSystem"));
        Add<Camera>(Obj("Main Camera")).tag = "MainCamera";
        Add<AudioSource>(Obj("SFX 2"));
        AddFader(Obj("Fader"));

        GameObject title = Obj("Title Menu");
        MenuController menu = Add<MenuController>(title);
        TitleMenu titleMenu = Add<TitleMenu>(title);
        menu.canvas = Canvas(title.transform);
        menu.cursor = Obj("Cursor", title.transform).transform;

        UIFocus newGame = Focus("New Game", menu.canvas);
        UIFocus loadGame = Focus("Load Game", menu.canvas);
        UIFocus quit = Focus("Quit", menu.canvas);
        Column(menu, newGame, loadGame, quit);
        Wire(newGame.f, titleMenu.StartGame);
        Wire(loadGame.f, titleMenu.LoadGame);
        Wire(quit.f, titleMenu.QuitGame);
        menu.focus = newGame;
    }

    static void BuildControls() {
        Add<Camera>(Obj("Main Camera")).tag = "MainCamera";
        Text text = Add<Text>(Obj("Controls"));
        text.text = "Z jump, X attack, C roll, arrows move, Return menu. Press jump.";
        Add<WarningScript>(Obj("Warning")).sceneName = FirstLevel;
    }

    // ================================================================ gameplay

    static void BuildGameplay(string scene) {
        // The game system stands apart from the engine: a later scene's copy destroys its own
        // object, which must not take the engine with it.
        AddGameSystem(Obj("GameSystem"));
        GameObject engineObject = Obj("GameEngine");
        Engine engine = Add<Engine>(engineObject);
        engine.dialogueFont = new Font();
        engine.coinPrefab = CoinPrefab();

        // The camera is the engine's child: it outlives scene loads with it, and the messages of
        // the system sequence player on it reach the engine's private methods.
        GameObject cameraObject = Obj("Main Camera", engineObject.transform);
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(cameraObject);
        Add<CameraScript>(cameraObject);
        Add<SequencePlayer>(cameraObject);
        // The GIF recorder films what this camera shows; Record brings its Moments.Recorder with it.
        Add<Record>(cameraObject);
        GameObject page = Obj("Page", cameraObject.transform);
        page.transform.localPosition = new Vector3(0, -2, 10);
        Add<Page>(page);

        BuildArmin();
        EffectPool();

        Add<AudioSource>(Obj("SFX"));
        Add<AudioSource>(Obj("SFX 2"));
        Add<AudioSource>(Obj("Music")).loop = true;

        BuildHUD();
        BuildDialogue();
        AddFader(Obj("SceneFader"));
        AddFader(Obj("MenuFader"));
        Transform cursor = Obj("UI Cursor").transform;
        GameObject menuComponents = Obj("Menu Components");
        Obj("Journal Background", menuComponents.transform).SetActive(false);
        BuildGameMenu(cursor);
        BuildGameOverMenu(cursor);
        BuildQuickMenu();

        if (Levels.TryGetValue(scene, out Action level)) {
            level();
        } else {
            Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        }
        if (scene == FirstLevel) {
            BuildHubDoors();
        }
    }

    static void BuildArmin() {
        GameObject armin = Obj("Armin");
        armin.layer = LayerMask.NameToLayer("Hurtbox");
        Rigidbody2D body = Add<Rigidbody2D>(armin);
        body.freezeRotation = true;
        body.gravityScale = 1;
        BoxCollider2D hurtbox = Add<BoxCollider2D>(armin);
        hurtbox.isTrigger = true;
        hurtbox.offset = new Vector2(0, -0.06f);
        hurtbox.size = new Vector2(0.14f, 0.36f);
        Life life = Add<Life>(armin);
        life.maxHealth = life.health = 100;
        life.maxEnergy = life.energy = 30;
        Add<SpriteRenderer>(Obj("Sprite", armin.transform));
        Add<SpriteRenderer>(Obj("ItemSprite", armin.transform));
        GameObject physics = Obj("Physics", armin.transform);
        physics.layer = LayerMask.NameToLayer("PlayerPhysics");
        BoxCollider2D feet = Add<BoxCollider2D>(physics);
        feet.offset = new Vector2(0, -0.08f);
        feet.size = new Vector2(0.14f, 0.4f);

        Add<TelnorixAnimator>(armin).frameRate = 12;
        ArminBehaviour behaviour = Add<ArminBehaviour>(armin);
        LoadSheets(behaviour, "Sheets/Armin");
        Set(behaviour, "jumpForce", 3f);
        Set(behaviour, "whatIsGround", (LayerMask)(1 << 0 | 1 << LayerMask.NameToLayer("Block") | 1 << LayerMask.NameToLayer("Platform")));
        Add<UnityStandardAssets._2D.UserControl>(armin);

        GameObject prompt = Obj("Prompt", armin.transform);
        prompt.transform.localPosition = new Vector3(0, 0.38f);
        Add<SpriteRenderer>(Obj("Sprite", prompt.transform));
        Add<TelnorixAnimator>(prompt);
        LoadSheets(Add<ArminPrompt>(prompt), "Sheets/Prompt");
    }

    static void BuildHUD() {
        GameObject hudObject = Obj("HUD");
        HUD hud = Add<HUD>(hudObject);
        hud.HUDBase = Bar("Base", hudObject.transform);
        hud.health_bar_object = Bar("Health Bar", hudObject.transform);
        hud.health_value_object = Bar("Health", hudObject.transform);
        hud.health_value_bg_object = Bar("Health Background", hudObject.transform);
        hud.health_cap_object = Bar("Health Cap", hudObject.transform);
        hud.energy_bar_object = Bar("Energy Bar", hudObject.transform);
        hud.energy_value_object = Bar("Energy", hudObject.transform);
        hud.energy_value_bg_object = Bar("Energy Background", hudObject.transform);
        hud.energy_cap_object = Bar("Energy Cap", hudObject.transform);

        GameObject moneyObject = Obj("Money");
        UIMoneyScript money = Add<UIMoneyScript>(moneyObject);
        for (int i = 0; i <= 10; i++) {
            money.sprites.Add(Resources.Load<Sprite>("Art/Digits/" + (i < 10 ? i.ToString() : "Blank")));
        }
        for (int i = 0; i < 5; i++) {
            money.digitObjects.Add(Bar("Digit " + i, moneyObject.transform));
        }
        money.coinSprite = Bar("Coin", moneyObject.transform).GetComponent<SpriteRenderer>();
    }

    static void BuildDialogue() {
        GameObject gameText = Obj("GameText");
        DialogueEngine dialogue = Add<DialogueEngine>(gameText);
        // The proceed prompt: the jump button's key cap or pad button.
        dialogue.buttonPrompt = Obj("ButtonPrompt", gameText.transform);
        ButtonPrompt prompt = Add<ButtonPrompt>(dialogue.buttonPrompt);
        prompt.buttonSprite = Add<SpriteRenderer>(dialogue.buttonPrompt);
        prompt.backgroundSprite = Bar("Background", dialogue.buttonPrompt.transform).GetComponent<SpriteRenderer>();
        prompt.button = InputConfig.InputButton.jump;
        Add<Text>(Obj("TextArea"));
        Add<Text>(Obj("NameLabel"));
        foreach (string name in new[] { "Left_Bookmark", "Right_Bookmark" }) {
            GameObject bookmark = Obj(name);
            bookmark.transform.localPosition = new Vector3(0, -0.2f);
            Add<Bookmark>(bookmark);
            Add<SpriteRenderer>(Obj("Portrait", bookmark.transform));
        }
    }

    /// <summary>
    /// The journal: the menu, its cursor-focused entries and the page animator that turns its
    /// pages. Its pages stay inactive until the menu opens.
    /// </summary>
    static void BuildGameMenu(Transform cursor) {
        GameObject menuObject = Obj("Game Menu");
        MenuController menu = Menu(menuObject, cursor);
        // The page turner goes first: OpenMenu wakes the children in order, and each page turns
        // it as it wakes.
        GameObject turner = Obj("Page Turn", menuObject.transform);
        Add<SpriteRenderer>(Obj("Sprite", turner.transform));
        Add<TelnorixAnimator>(turner).unscaledTime = true;
        JournalPageAnimator pageAnimator = Add<JournalPageAnimator>(turner);
        LoadSheets(pageAnimator, "Sheets/Journal");

        GameObject pages = Obj("Pages", menuObject.transform);
        pages.SetActive(false);

        GameObject journal = Obj("Journal", pages.transform);
        PauseMenu pause = Add<PauseMenu>(journal);
        pause.animator = pageAnimator;
        pause.gameTime = Label("Play Time", journal.transform);
        pause.deaths = Label("Deaths", journal.transform);
        pause.questMemo = Label("Memo", journal.transform);
        pause.percentage = Label("Completion", journal.transform);
        UIFocusGroup group = Add<UIFocusGroup>(journal);
        UIFocus save = Focus("Save", journal.transform);
        UIFocus load = Focus("Load", journal.transform);
        UIFocus quit = Focus("Quit to Title", journal.transform);
        Column(menu, save, load, quit);
        Wire(save.f, () => Engine.engine.SaveFromUIMenu());
        Wire(load.f, () => Engine.engine.LoadFromUIMenu());
        Wire(quit.f, () => Engine.engine.BackToTitle());
        group.focus = save;
        menu.focus = save;
        // The pages from left to right, joined by the bumpers; the equipment page goes last.
        GameObject[] chain = { journal, BuildItemPage(pages.transform, pageAnimator), BuildQuestPage(pages.transform, pageAnimator), BuildAbilitiesPage(pages.transform, pageAnimator),
            BuildEquipmentPage(pages.transform, pageAnimator) };
        for (int i = 1; i < chain.Length; i++) {
            JoinPages(chain[i - 1], chain[i]);
        }
    }

    static void BuildGameOverMenu(Transform cursor) {
        GameObject menuObject = Obj("Game Over Menu");
        MenuController menu = Menu(menuObject, cursor);
        GameObject entries = Obj("Entries", menuObject.transform);
        entries.SetActive(false);
        Label("Game Over", entries.transform).text = "Game Over";
        UIFocus retry = Focus("Retry", entries.transform);
        UIFocus load = Focus("Load Game", entries.transform);
        UIFocus title = Focus("Back to Title", entries.transform);
        Column(menu, retry, load, title);
        Wire(retry.f, () => GameObject.Find("Game Menu").GetComponentInChildren<PauseMenu>(true).Reset());
        Wire(load.f, () => Engine.engine.LoadFromUIMenu());
        Wire(title.f, () => Engine.engine.BackToTitle());
        menu.focus = retry;
    }

    static void BuildQuickMenu() {
        GameObject quickObject = Obj("Quick Menu");
        Add<SpriteRenderer>(Obj("Sprite", quickObject.transform));
        Add<TelnorixAnimator>(quickObject);
        QuickMenu quick = Add<QuickMenu>(quickObject);
        LoadSheets(quick, "Sheets/QuickMenu");
        quick.components = Obj("Components", quickObject.transform);
        quick.components.SetActive(false);
        quick.itemWrapper = Obj("Items", quick.components.transform).transform;
        quick.item1 = Bar("Item 1", quick.itemWrapper).GetComponent<SpriteRenderer>();
        quick.item2 = Bar("Item 2", quick.itemWrapper).GetComponent<SpriteRenderer>();
        quick.item3 = Bar("Item 3", quick.itemWrapper).GetComponent<SpriteRenderer>();
        quick.item4 = Bar("Item 4", quick.itemWrapper).GetComponent<SpriteRenderer>();
        quick.item5 = Bar("Item 5", quick.itemWrapper).GetComponent<SpriteRenderer>();
        for (int i = 0; i < 2; i++) {
            quick.digitObjects.Add(Bar("Quantity " + i, quick.components.transform));
        }
        quick.label = Label("Item Name", quick.components.transform);
    }

    static GameObject CoinPrefab() {
        return Player.Asset(() => {
            GameObject coin = Obj("Coin");
            Add<Rigidbody2D>(coin).freezeRotation = true;
            Add<BoxCollider2D>(coin).size = new Vector2(0.06f, 0.06f);
            Add<SpriteRenderer>(Obj("Sprite", coin.transform));
            Add<TelnorixAnimator>(coin);
            Coin script = Add<Coin>(coin);
            LoadSheets(script, "Sheets/Coin");
            script.item = Resources.Load<Insignia.Item>("Items/Coin");
            return coin;
        });
    }

    // ================================================================ parts

    static void AddGameSystem(GameObject g) {
        GameSystem system = Add<GameSystem>(g);
        system.library = Resources.Load<DataLibrary>("DataLibrary");
        for (int i = 0; i < 100; i++) {
            system.keyCodeSprites.Add(Resources.Load<Sprite>("Art/Keys/" + i));
        }
        for (int i = 0; i < 11; i++) {
            system.buttonSprites.Add(Resources.Load<Sprite>("Art/Buttons/" + i));
        }
    }

    static Fader AddFader(GameObject g) {
        Fader fader = Add<Fader>(g);
        fader.sprite = Add<SpriteRenderer>(g);
        fader.sprite.color = new Color(0, 0, 0, 1);
        fader.unscaledTime = true;
        return fader;
    }

    /// <summary>
    /// A solid box to stand on, on the Default layer.
    /// </summary>
    public static GameObject Ground(string name, Vector2 position, Vector2 size) {
        GameObject ground = Obj(name);
        ground.transform.position = position;
        Add<BoxCollider2D>(ground).size = size;
        return ground;
    }

    /// <summary>
    /// A menu's controller with its canvas, and the cursor the scene gives it.
    /// </summary>
    static MenuController Menu(GameObject menuObject, Transform cursor) {
        MenuController menu = Add<MenuController>(menuObject);
        menu.cursor = cursor;
        menu.canvas = Canvas(menuObject.transform);
        return menu;
    }

    static Transform Canvas(Transform parent) {
        GameObject canvas = Obj("Canvas", parent);
        Add<Canvas>(canvas);
        return canvas.transform;
    }

    /// <summary>
    /// A menu entry: a UI text of that name that can take the menu's focus.
    /// </summary>
    public static UIFocus Focus(string text, Transform parent) {
        GameObject entry = new GameObject(text, typeof(RectTransform));
        entry.transform.SetParent(parent, false);
        Add<Text>(entry).text = text;
        return Add<UIFocus>(entry);
    }

    public static Text Label(string name, Transform parent) {
        return Add<Text>(Obj(name, parent));
    }

    static GameObject Bar(string name, Transform parent) {
        GameObject bar = Obj(name, parent);
        Add<SpriteRenderer>(bar).sprite = Resources.Load<Sprite>("Art/Blank");
        return bar;
    }

    public static GameObject Obj(string name, Transform parent = null) {
        GameObject g = new GameObject(name);
        if (parent != null) {
            g.transform.SetParent(parent, false);
        }
        return g;
    }

    public static T Add<T>(GameObject g) where T : Component {
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Entries one above the other: each one's Down focuses the next and its Up the one before.
    /// </summary>
    public static void Column(MenuController menu, params UIFocus[] entries) {
        for (int i = 1; i < entries.Length; i++) {
            UIFocus above = entries[i - 1], below = entries[i];
            Wire(above.d, () => menu.SetFocus(below));
            Wire(below.u, () => menu.SetFocus(above));
        }
    }

    /// <summary>
    /// A listener wired in the scene, as the inspector wires one.
    /// </summary>
    public static void Wire(UnityEvent e, UnityAction call) {
        UnityEventTools.AddPersistentListener(e, call);
    }

    /// <summary>
    /// Sets a serialized field, private ones too, as a scene file does.
    /// </summary>
    public static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Gives each Sheet field the sheet folder/fieldName, and each Sheet[] field the sheets
    /// folder/fieldName1, 2, ... that exist.
    /// </summary>
    public static void LoadSheets(object target, string folder) {
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            if (f.FieldType == typeof(Sheet)) {
                Sheet sheet = Resources.Load<Sheet>(folder + "/" + f.Name);
                if (sheet != null) {
                    f.SetValue(target, sheet);
                }
            } else if (f.FieldType == typeof(Sheet[])) {
                List<Sheet> sheets = new List<Sheet>();
                for (Sheet s; (s = Resources.Load<Sheet>(folder + "/" + f.Name + (sheets.Count + 1))) != null;) {
                    sheets.Add(s);
                }
                f.SetValue(target, sheets.ToArray());
            }
        }
    }
}
