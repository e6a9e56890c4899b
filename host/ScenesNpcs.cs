using Retro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

/// <summary>
/// The living scene: the prologue's mist and slide ("02_Prologue"); the town folk, its dogs and the
/// commotion's cutscene, a crow, the merchant and the forge's work table ("03_Town"); the dog of the
/// tavern, the scene Doggo names, his feeding and the bread man ("03_c04_Tavern"); a hall of torches
/// with its lights, dhusts, shade and book gag ("07_Athenaeum_Hall"). And the effect pool every
/// gameplay scene holds.
/// </summary>
public static partial class Scenes {

    public const string Prologue = "02_Prologue";
    public const string Town = "03_Town";
    public const string Tavern = "03_c04_Tavern";
    public const string AthenaeumHall = "07_Athenaeum_Hall";

    static void RegisterNpcs() {
        Levels[Prologue] = BuildPrologue;
        Levels[Town] = BuildTown;
        Levels[Tavern] = BuildTavern;
        Levels[AthenaeumHall] = BuildAthenaeumHall;
    }

    /// <summary>
    /// The pool that plays the dust, skid and jump effects the "Effect" boxes of a sheet call for.
    /// </summary>
    static void EffectPool() {
        AnimationEffectPool pool = Add<AnimationEffectPool>(Obj("Animation Effects"));
        LoadSheets(pool, "Sheets/Effects");
        pool.animationEffectPrefab = Player.Asset(() => {
            GameObject effect = Obj("Effect");
            Add<SpriteRenderer>(effect);
            Add<TelnorixAnimator>(effect);
            Add<AnimationEffect>(effect);
            return effect;
        }).transform;
    }

    static void BuildPrologue() {
        Instances(new Color(0.6f, 0.6f, 0.65f), "Music/Prologue", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        HubDoorBack(Prologue, -2);
        GameObject mist = Area("Mist", 3, new Vector2(1.5f, 1));
        Add<PrologueMist>(mist).sprite = Add<SpriteRenderer>(mist);
        GameObject slide = Area("Slide", 4.5f, new Vector2(1.5f, 1));
        Add<SpriteRenderer>(slide);
        Add<PrologueSlide>(slide);
    }

    static void BuildTown() {
        Instances(new Color(0.4f, 0.6f, 0.8f), "Music/Town", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        HubDoorBack(Town, -8);
        Door("Door to 03_c04_Tavern", new Vector2(10, -0.34f), Tavern, "Door to 03_Town", false);
        GameObject tour = Obj("Town Tour");
        TouringBound bound = Add<TouringBound>(tour);
        bound.leftBound = At(Obj("Left Bound", tour.transform), -2);
        bound.rightBound = At(Obj("Right Bound", tour.transform), 2);
        bound.tourists.Add(Townsfolk("Tourist", tour.transform, 0, Citizen.CitizenMode.Tour).gameObject);
        bound.tourists.Add(Dog("Tour Dog", tour.transform, 0.5f, Doggo.DoggoMode.Tour).gameObject);
        Townsfolk("Townswoman", null, -4, Citizen.CitizenMode.Patrol);
        Townsfolk("Old Man", null, -5, Citizen.CitizenMode.Idle);

        // Fuji stays put until the commotion sends him running along his points to the tavern's door.
        Doggo fuji = Dog("Fuji", null, 4, Doggo.DoggoMode.Idle);
        fuji.speed = 2;
        fuji.tolerance = 0.3f;
        // Once the commotion has sent him into the tavern, he is no longer in the town.
        Add<QuestToggle>(fuji.gameObject).bannedFlags.Add(Flag("Commotion"));
        fuji.patrolPoints = Add<PatrolPointsHandler>(Obj("Fuji Points"));
        fuji.patrolPoints.target = GameObject.Find("Armin").transform;
        foreach (float x in new[] { 4f, 10f }) {
            fuji.patrolPoints.points.Add(At(Obj("Point", fuji.patrolPoints.transform), x).transform);
        }
        DoggoTrigger trigger = Add<DoggoTrigger>(Area("Doggo Trigger", 7, new Vector2(1, 1)));
        trigger.director = Add<PlayableDirector>(trigger.gameObject);
        trigger.doggo = fuji.transform;
        trigger.commotionFlag = Flag("Commotion");
        trigger.doggoInTavern = Resources.Load<EventSequence>("Sequences/Doggo In Tavern");

        GameObject outside = Actor("Outside Doggo", null, 8);
        OutsideDoggo outsideDoggo = Add<OutsideDoggo>(outside);
        LoadSheets(outsideDoggo, "Sheets/OutsideDoggo");
        outsideDoggo.animator = outside.GetComponent<TelnorixAnimator>();
        outsideDoggo.animator.mySheet = outsideDoggo.sit;
        outsideDoggo.chaseFuji = Resources.Load<QuestFlag>("Quests/Flags/Chase Fuji");
        outsideDoggo.commotionFlag = Flag("Commotion");

        // The commotion: the camera on Fuji, who runs to the tavern's door, the dog outside it
        // running after him; both gone in, the camera back on Armin, and the sequence that sets the
        // flag.
        Timeline(trigger.director, (0, trigger.SetCameraToDoggo), (0, fuji.OnTrigger), (1, fuji.StartRunToTavern), (1, outsideDoggo.Run),
            (4.5, fuji.EndRunToTavern), (4.5, () => fuji.gameObject.SetActive(false)), (4.5, () => outside.SetActive(false)), (4.5, trigger.PlaySequence));

        GameObject crow = Actor("Crow", null, 1);
        crow.transform.position += new Vector3(0, 0.6f);
        PerchCrow perch = Add<PerchCrow>(crow);
        LoadSheets(perch, "Sheets/PerchCrow");
        perch.animator = crow.GetComponent<TelnorixAnimator>();

        GameObject berta = Actor("Berta", null, -1.2f);
        Add<Berta>(berta).menu = Menu("Merchant Menu", "Buy", null);
        OpensOnInteraction(berta);
        GameObject forge = Obj("Forge");
        GameObject table = At(Obj("Work Table", forge.transform), -2.5f);
        Add<WorkTableTrigger>(table);
        Add<SequencePlayer>(table);
        OpensOnInteraction(table);
        Menu("Forge Menu", "Forge", forge.transform);
    }

    static void BuildTavern() {
        Instances(new Color(0.35f, 0.25f, 0.15f), "Music/Tavern", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        Door("Door to 03_Town", new Vector2(-3, -0.34f), Town, "Door to 03_c04_Tavern", false);
        // Touching the dog that caused the commotion promises him a return with food.
        Doggo fuji = Dog("Fuji", null, 2, Doggo.DoggoMode.Patrol);
        BoxCollider2D box = Add<BoxCollider2D>(fuji.gameObject);
        box.isTrigger = true;
        box.size = new Vector2(0.3f, 0.3f);
        fuji.GetComponent<SequencePlayer>().sequences.Add(Resources.Load<EventSequence>("Sequences/Fuji In Tavern"));
        DoggoTrigger2 trigger = Add<DoggoTrigger2>(Area("Doggo Trigger 2", 2, new Vector2(1, 1)));
        trigger.director = Add<PlayableDirector>(trigger.gameObject);
        trigger.feedFuji = Flag("Feed Fuji");
        trigger.returnToTavern = Flag("Return To Tavern");
        trigger.mySequence = Resources.Load<EventSequence>("Sequences/Feed Fuji");
        // The feeding: Fuji back in the tavern, and the sequence that sets the flag.
        Timeline(trigger.director, (0, () => fuji.gameObject.SetActive(true)), (0.5, trigger.PlaySequence));

        // The baker throws Armin a loaf, up and to his left.
        GameObject breadman = Npc("Bread Man", 5, "Bread_Man");
        breadman.GetComponent<TelnorixAnimator>().mySheet = Resources.Load<Sheet>("Sheets/Breadman/s_idle");
        GameObject loaf = Drop("Bread Loaf", breadman.transform);
        Add<ItemDrop>(loaf).item = Item("Bread Loaf");
        Add<Breadman>(breadman).item = loaf;
    }

    /// <summary>
    /// Torches on the hall's wall, the first never evil, each with its dhust waiting inactive; the
    /// room's dark overlay. A shade to the left, the book gag to the right.
    /// </summary>
    static void BuildAthenaeumHall() {
        Instances(new Color(0.15f, 0.15f, 0.2f), "Music/Athenaeum", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        HubDoorBack(AthenaeumHall, -4.5f);
        GameObject room = Obj("Torch Room");
        GameObject dark = Obj("Lights Out", room.transform);
        Add<SpriteRenderer>(dark).color = new Color(0, 0, 0, 0);
        Add<AthenaeumLightsOut>(dark);
        Transform torches = Obj("Torches", room.transform).transform;
        Transform dhusts = Obj("Dhusts", room.transform).transform;
        float[] xs = { 0.2f, 1, 1.8f, 2.6f, 3.4f };
        for (int i = 0; i < xs.Length; i++) {
            GameObject t = Area("Torch " + (i + 1), xs[i], new Vector2(0.16f, 0.3f));
            t.transform.SetParent(torches, true);
            t.layer = LayerMask.NameToLayer("Hurtbox");
            Add<SpriteRenderer>(Obj("Sprite", t.transform));
            Add<TelnorixAnimator>(t);
            Torch torch = Add<Torch>(t);
            LoadSheets(torch, "Sheets/Torch");
            torch.neverEvil = i == 0;
            torch.dhust = DhustAt("Dhust " + (i + 1), dhusts, xs[i]);
        }

        GameObject shade = Area("Shade", -3, new Vector2(1.5f, 1));
        Add<SpriteRenderer>(shade).color = new Color(0, 0, 0, 0.9f);
        Add<Shade>(shade);

        GameObject gag = Area("Gag Trigger", 5, new Vector2(1, 1));
        PlayableDirector director = Add<GagTrigger>(gag).director = Add<PlayableDirector>(gag);
        Add<SequencePlayer>(gag).sequences.Add(Resources.Load<EventSequence>("Sequences/Book Gag"));
        GameObject book = Actor("Floating Book", null, 6);
        FloatingBook floating = Add<FloatingBook>(book);
        LoadSheets(floating, "Sheets/FloatingBook");
        TelnorixAnimator animator = floating.animator = book.GetComponent<TelnorixAnimator>();
        animator.mySheet = floating.fly;
        // The gag: the flying book pulls something out, puts it away and flies on.
        Timeline(director, (0, () => animator.Play(floating.pull_out)), (1, () => animator.Play(floating.put_away)), (2, () => animator.Play(floating.fly, true)));
    }

    // ================================================================ parts

    /// <summary>
    /// The director's timeline: the calls its signals make, at their times, in time order.
    /// </summary>
    static void Timeline(PlayableDirector director, params (double time, UnityAction call)[] signals) {
        director.signals.AddRange(signals);
    }

    static Citizen Townsfolk(string name, Transform parent, float x, Citizen.CitizenMode mode) {
        Citizen citizen = Add<Citizen>(Actor(name, parent, x));
        LoadSheets(citizen, "Sheets/Citizen");
        citizen.animator = citizen.GetComponent<TelnorixAnimator>();
        citizen.mode = mode;
        return citizen;
    }

    static Doggo Dog(string name, Transform parent, float x, Doggo.DoggoMode mode) {
        Doggo dog = Add<Doggo>(Actor(name, parent, x));
        LoadSheets(dog, "Sheets/Doggo");
        dog.animator = dog.GetComponent<TelnorixAnimator>();
        dog.mode = mode;
        dog.commotionFlag = Flag("Commotion");
        dog.returnToTavern = Flag("Return To Tavern");
        return dog;
    }

    /// <summary>
    /// Someone standing on the floor: a sprite, its animator and the sequence player of its scenes.
    /// </summary>
    static GameObject Actor(string name, Transform parent, float x) {
        GameObject g = At(Obj(name, parent), x);
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        Add<TelnorixAnimator>(g).frameRate = 8;
        Add<SequencePlayer>(g);
        return g;
    }

    /// <summary>
    /// Armin steps up to the object's point of interest, presses up, and its sequence sends
    /// OpenMenu.
    /// </summary>
    static void OpensOnInteraction(GameObject g) {
        g.GetComponent<SequencePlayer>().sequences.Add(Resources.Load<EventSequence>("Sequences/Open Menu"));
        GameObject spot = Area("Interest", g.transform.position.x, new Vector2(0.4f, 0.4f));
        spot.transform.SetParent(g.transform, true);
        Add<SpriteRenderer>(spot);
        Add<TelnorixAnimator>(spot).mySheet = Resources.Load<Sheet>("Sheets/Interest/s_glow");
        Add<Interest>(spot);
    }

    /// <summary>
    /// A menu with one entry, shown when it opens.
    /// </summary>
    static MenuController Menu(string name, string entry, Transform parent) {
        GameObject g = Obj(name, parent);
        MenuController menu = Add<MenuController>(g);
        menu.canvas = Canvas(g.transform);
        GameObject entries = Obj("Entries", g.transform);
        entries.SetActive(false);
        menu.focus = Focus(entry, entries.transform);
        return menu;
    }

    static Dhust DhustAt(string name, Transform parent, float x) {
        GameObject g = Area(name, x, new Vector2(0.16f, 0.3f));
        g.transform.SetParent(parent, true);
        g.layer = LayerMask.NameToLayer("Hurtbox");
        g.SetActive(false);
        Add<Rigidbody2D>(g).gravityScale = 0;
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        Add<TelnorixAnimator>(g);
        Life life = Add<Life>(g);
        life.maxHealth = life.health = 20;
        Dhust dhust = Add<Dhust>(g);
        LoadSheets(dhust, "Sheets/Dhust");
        return dhust;
    }

    /// <summary>
    /// A trigger box of that size standing on the floor at x.
    /// </summary>
    static GameObject Area(string name, float x, Vector2 size) {
        GameObject g = At(Obj(name), x);
        g.transform.position += new Vector3(0, size.y / 2 - 0.16f);
        BoxCollider2D box = Add<BoxCollider2D>(g);
        box.isTrigger = true;
        box.size = size;
        return g;
    }

    /// <summary>
    /// The object standing on the floor at x.
    /// </summary>
    static GameObject At(GameObject g, float x) {
        g.transform.position = new Vector3(x, -0.14f);
        return g;
    }

    static QuestFlag Flag(string name) {
        return Resources.Load<QuestFlag>("QuestFlags/" + name);
    }
}
