using UnityEngine;

/// <summary>
/// The Wolverine, the Bookmoth, the Dhust and the spiders with their nest, each built as a level
/// holds it (the boss fight and the torches use the same builders for the enemies they keep,
/// inactive, to call up), and "07b_Enemies", a level that holds them all.
/// </summary>
public static partial class Scenes {

    public const string EnemiesLevel2 = "07b_Enemies";

    static void BuildEnemies2() {
        Instances(new Color(0.2f, 0.2f, 0.25f), "Music/Enemies", null);
        Ground("Floor", new Vector2(8, -0.5f), new Vector2(30, 0.4f));
        Ground("West Wall", new Vector2(-7, 0.5f), new Vector2(0.4f, 2.4f));
        Ground("East Wall", new Vector2(23, 0.5f), new Vector2(0.4f, 2.4f));
        Door("Door to 01_Start", new Vector2(-5, -0.34f), FirstLevel, "Door to " + EnemiesLevel2, false);
        // The Dhust comes for Armin from the start; the others wait where he comes by them.
        Dhust(new Vector2(3, -0.14f));
        Crate(new Vector2(6.2f, -0.22f));
        Wolverine(new Vector2(7, 0.14f)).transform.localScale = new Vector3(-1, 1);
        Bookmoth(new Vector2(12, 0.2f)).transform.localScale = new Vector3(-1, 1);
        SpiderNest(new Vector2(17, -0.3f), Spider(new Vector2(16.4f, 0)), Spider(new Vector2(17.6f, 0.1f)));
    }

    /// <summary>
    /// An enemy's root on the Hurtbox layer, its box (solid to stand on, else a trigger) as
    /// its hurtbox, a body, Life, the "Sprite" its animator draws on, a health bar over it and its
    /// script with the sheets of Sheets/name.
    /// </summary>
    static T Enemy<T>(string name, Vector2 position, Vector2 size, float bottom, int health, bool solid) where T : MonoBehaviour {
        GameObject g = Obj(name);
        g.layer = LayerMask.NameToLayer("Hurtbox");
        g.transform.position = position;
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        Add<Rigidbody2D>(g).freezeRotation = true;
        BoxCollider2D box = Add<BoxCollider2D>(g);
        box.size = size;
        box.offset = new Vector2(0, bottom + size.y / 2);
        box.isTrigger = !solid;
        Life life = Add<Life>(g);
        life.maxHealth = life.health = health;
        Add<TelnorixAnimator>(g);
        // EnemyHealthBar reads the Life two levels up.
        GameObject frame = Bar("Health Bar", g.transform);
        frame.transform.localPosition = new Vector3(0, bottom + size.y + 0.06f);
        Add<EnemyHealthBar>(Bar("Fill", frame.transform));
        T script = Add<T>(g);
        LoadSheets(script, "Sheets/" + name);
        return script;
    }

    /// <summary>
    /// Stands with its feet 0.44 below position; drops an Apple now and then.
    /// </summary>
    public static GameObject Wolverine(Vector2 position) {
        Wolverine w = Enemy<Wolverine>("Wolverine", position, new Vector2(0.24f, 0.72f), -0.44f, 40, true);
        Set(w, "m_WhatIsGround", (LayerMask)(1 << 0 | 1 << LayerMask.NameToLayer("Block") | 1 << LayerMask.NameToLayer("Platform")));
        w.hurt = Resources.Load<AudioClip>("Sound/Wolverine Hurt");
        w.drop = Drop("Items/Apple", w.transform, Vector2.zero);
        w.drop.SetActive(false);
        return w.gameObject;
    }

    /// <summary>
    /// Hangs in the air, hidden, until it sees Armin.
    /// </summary>
    public static GameObject Bookmoth(Vector2 position) {
        Bookmoth moth = Enemy<Bookmoth>("Bookmoth", position, new Vector2(0.2f, 0.2f), -0.1f, 30, false);
        moth.GetComponent<Rigidbody2D>().gravityScale = 0;
        return moth.gameObject;
    }

    /// <summary>
    /// Stands with its feet 0.16 below position.
    /// </summary>
    public static GameObject Dhust(Vector2 position) {
        Dhust dhust = Enemy<Dhust>("Dhust", position, new Vector2(0.2f, 0.32f), -0.16f, 30, true);
        // Its animator's own rate is its spawn's: its idle and slash play at it.
        dhust.GetComponent<TelnorixAnimator>().frameRate = 10;
        dhust.hurt = Resources.Load<AudioClip>("Sound/Dhust Hurt");
        return dhust.gameObject;
    }

    /// <summary>
    /// Hangs on its thread where it is put, biting over and over: its animator plays the bite from
    /// the start.
    /// </summary>
    public static GameObject Spider(Vector2 position) {
        Spider spider = Enemy<Spider>("Spider", position, new Vector2(0.16f, 0.12f), -0.06f, 10, false);
        spider.GetComponent<Rigidbody2D>().gravityScale = 0;
        spider.GetComponent<TelnorixAnimator>().mySheet = Resources.Load<Retro.Sheet>("Sheets/Spider/s_bite");
        Add<GenericActor>(spider.gameObject);
        return spider.gameObject;
    }

    /// <summary>
    /// Brings its spiders back while Armin is more than 4 away.
    /// </summary>
    public static SpiderNest SpiderNest(Vector2 position, params GameObject[] spiders) {
        GameObject nest = Obj("Spider Nest");
        nest.transform.position = position;
        SpiderNest script = Add<SpiderNest>(nest);
        script.spiders = new System.Collections.Generic.List<GameObject>(spiders);
        return script;
    }

    /// <summary>
    /// A crate a Wolverine lifts and throws: solid on the Default layer, 0.16 across, its centre at
    /// position; thrown, its box hurts Armin.
    /// </summary>
    public static GameObject Crate(Vector2 position) {
        GameObject crate = Obj("Crate");
        crate.transform.position = position;
        Add<SpriteRenderer>(Obj("Sprite", crate.transform));
        Add<Rigidbody2D>(crate).freezeRotation = true;
        Add<BoxCollider2D>(crate).size = new Vector2(0.16f, 0.16f);
        Add<TelnorixAnimator>(crate);
        LoadSheets(Add<Liftable>(crate), "Sheets/Crate");
        return crate;
    }
}
