using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boss fight, "08_Athenaeum_Battle": Harriette in her walled arena with the seven bookcases
/// she deploys and recalls, the Dhusts and the Bookmoth she calls up, her dust and quill, and her
/// health shown by BossHealth and HarrietteHealth. Her death loads "09_Demo_End", which leads on
/// to the first level after a few seconds.
/// </summary>
public static partial class Scenes {

    public const string BossLevel = "08_Athenaeum_Battle";
    public const string DemoEnd = "09_Demo_End";

    static void BuildDemoEnd() {
        Instances(new Color(0, 0, 0), "Music/Demo End", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        AutoNextScene next = Add<AutoNextScene>(Obj("Auto Next Scene"));
        next.sceneName = FirstLevel;
        next.timeToEnd = 5;
    }

    static void BuildBoss() {
        // The camera's focus; she raises it for her second and third phases.
        GameObject arena = Obj("Arena");
        Instances(new Color(0.25f, 0.2f, 0.15f), "Music/Harriette", arena.transform);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(6, 0.4f));
        Ground("West Wall", new Vector2(-2.8f, 1), new Vector2(0.4f, 3.4f));
        Ground("East Wall", new Vector2(2.8f, 1), new Vector2(0.4f, 3.4f));
        HubDoorBack(BossLevel, -2.3f);

        GameObject g = Obj("Harriette");
        g.layer = LayerMask.NameToLayer("Hurtbox");
        g.transform.position = new Vector2(1.5f, -0.1f);
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        Add<Rigidbody2D>(g).freezeRotation = true;
        // Solid, her feet 0.2 below her: standing, the ground fills the area IsGrounded looks at
        // (0.25 to 0.32 below her), and falling she finds it before she lands.
        BoxCollider2D box = Add<BoxCollider2D>(g);
        box.size = new Vector2(0.2f, 0.42f);
        box.offset = new Vector2(0, 0.01f);
        Life life = Add<Life>(g);
        life.maxHealth = life.health = 300;
        Add<TelnorixAnimator>(g);
        Harriette harriette = Add<Harriette>(g);
        LoadSheets(harriette, "Sheets/Harriette");
        harriette.whatIsGround = 1 << 0 | 1 << LayerMask.NameToLayer("Block") | 1 << LayerMask.NameToLayer("Platform") | 1 << LayerMask.NameToLayer("Platform_OneWay");
        harriette.hurt = Resources.Load<AudioClip>("Sound/Harriette Hurt");
        harriette.die = Resources.Load<AudioClip>("Sound/Harriette Die");
        harriette.SuperMovePortraitL = Resources.Load<EventSequence>("Sequences/Harriette/Super Move Portrait L");
        harriette.SuperMovePortraitR = Resources.Load<EventSequence>("Sequences/Harriette/Super Move Portrait R");
        harriette.throwBook = Resources.Load<EventSequence>("Sequences/Harriette/Throw Book");

        // Her summons wait inactive until she casts them.
        harriette.dhust = Dhust(new Vector2(0, 0.28f));
        harriette.dhust2 = Dhust(new Vector2(0, 0.28f));
        harriette.book = Bookmoth(new Vector2(2.4f, 1));
        harriette.cloud = Effect("Dust Cloud", 0);
        LoadSheets(Add<DustCloud>(harriette.cloud), "Sheets/DustCloud");
        harriette.dustFall = Effect("Dust Fall", 1.4f);
        harriette.dustFall2 = Effect("Dust Fall 2", 1.4f);
        foreach (GameObject dust in new[] { harriette.dustFall, harriette.dustFall2 }) {
            dust.GetComponent<TelnorixAnimator>().mySheet = Resources.Load<Retro.Sheet>("Sheets/DustFall/s_fall");
            Add<DustFall>(dust);
            // Harriette shows it when she lands.
            dust.SetActive(false);
        }
        harriette.quill = Effect("Harriette Quill", -0.05f);
        harriette.quill.layer = LayerMask.NameToLayer("Projectile");
        // Its body makes its boxes' contacts its own: the Parry box meeting them reaches it.
        Add<Rigidbody2D>(harriette.quill).bodyType = RigidbodyType2D.Kinematic;
        HarrietteQuill quill = Add<HarrietteQuill>(harriette.quill);
        LoadSheets(quill, "Sheets/HarrietteQuill");
        // Its sheet sweeps to the right; facing left, the quill's x scale of -1 mirrors the sweep.
        quill.s_attack2 = quill.s_attack;
        foreach (GameObject summon in new[] { harriette.dhust, harriette.dhust2, harriette.book, harriette.cloud, harriette.dustFall, harriette.dustFall2, harriette.quill }) {
            summon.SetActive(false);
        }

        // Seven across the arena, each with shelves to climb once it stands in front.
        harriette.bookcases = new List<Bookcase>();
        for (int i = 0; i < 7; i++) {
            harriette.bookcases.Add(Bookcase("Bookcase " + i, -2.1f + 0.7f * i));
        }
        harriette.healthBar = HealthDisplays(life);
    }

    /// <summary>
    /// An object at height y over the arena's middle that plays its sheets.
    /// </summary>
    static GameObject Effect(string name, float y) {
        GameObject g = Obj(name);
        g.transform.position = new Vector2(0, y);
        Add<SpriteRenderer>(g);
        Add<TelnorixAnimator>(g);
        return g;
    }

    /// <summary>
    /// A bookcase standing on the floor at x: a trigger where it lands, its foreground animator
    /// and its "Background Bookcase", and its "Ledges", shelves Armin jumps up through, inactive
    /// till it stands in front.
    /// </summary>
    static Bookcase Bookcase(string name, float x) {
        GameObject g = Obj(name);
        g.layer = LayerMask.NameToLayer("Triggers");
        g.transform.position = new Vector2(x, -0.3f);
        BoxCollider2D zone = Add<BoxCollider2D>(g);
        zone.isTrigger = true;
        zone.offset = new Vector2(0, 0.8f);
        zone.size = new Vector2(0.6f, 1.6f);
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        Add<TelnorixAnimator>(g);
        GameObject back = Obj("Background Bookcase", g.transform);
        Add<SpriteRenderer>(back);
        TelnorixAnimator backAnimator = Add<TelnorixAnimator>(back);
        Bookcase bookcase = Add<Bookcase>(g);
        LoadSheets(bookcase, "Sheets/Bookcase");
        backAnimator.mySheet = bookcase.s_b_idle;
        bookcase.ledges = Obj("Ledges", g.transform);
        for (int k = 0; k < 4; k++) {
            GameObject shelf = Ground("Shelf " + k, new Vector2(x, 0.08f + 0.4f * k), new Vector2(0.5f, 0.04f));
            shelf.layer = LayerMask.NameToLayer("Platform_OneWay");
            shelf.transform.SetParent(bookcase.ledges.transform, true);
            Add<Platform>(shelf).fallThrough = true;
        }
        bookcase.ledges.SetActive(false);
        return bookcase;
    }

    /// <summary>
    /// Her health twice over, as the scene shows it: BossHealth's bar and HarrietteHealth's four
    /// books, which shake and fall as it drops.
    /// </summary>
    static HarrietteHealth HealthDisplays(Life life) {
        GameObject barObject = Obj("Boss Health");
        BossHealth bar = Add<BossHealth>(barObject);
        bar.life = life;
        bar.health_bar_object = Bar("Bar", barObject.transform);
        bar.health_value_object = Bar("Health", barObject.transform);
        bar.health_cap_object = Bar("Cap", barObject.transform);

        GameObject booksObject = Obj("Harriette Health");
        HarrietteHealth books = Add<HarrietteHealth>(booksObject);
        LoadSheets(books, "Sheets/HarrietteHealth");
        books.life = life;
        for (int i = 0; i < 4; i++) {
            GameObject book = Obj("Book " + i, booksObject.transform);
            book.transform.localPosition = new Vector3(0.1f * i, 0);
            Add<SpriteRenderer>(book);
            TelnorixAnimator animator = Add<TelnorixAnimator>(book);
            animator.mySheet = books.idle;
            books.books.Add(animator);
        }
        return books;
    }
}
