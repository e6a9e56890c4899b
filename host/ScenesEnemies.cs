using Retro;
using UnityEngine;

/// <summary>
/// The enemies as a level would hold them. An enemy's root is on Hurtbox with its body, a
/// solid box that is its hurtbox and stands on the ground, Life, a health bar over it and the drop
/// it leaves; its attack boxes come from its sheets. The builders are for any level; "07_Enemies"
/// holds one of each.
/// </summary>
public static partial class Scenes {

    public const string EnemiesLevel = "07_Enemies";

    static void RegisterEnemies() {
        Levels[EnemiesLevel] = () => {
            Instances(new Color(0.3f, 0.35f, 0.25f), "Music/Enemies", null);
            Floor(-2, 14);
            HubDoorBack(EnemiesLevel, -1.5f);
            // A ledge: from on top, Armin is too high for the hedgehog's dash, so it shoots.
            Ground("Ledge", new Vector2(3.5f, -0.1f), new Vector2(0.6f, 0.4f)).layer = LayerMask.NameToLayer("Platform");
            Scarecrow(new Vector2(1.2f, -0.02f));
            OutsideArrow(new Vector2(2.2f, -0.02f));
            Face(Hedgehog(new Vector2(5, -0.12f)), -1);
            // The goat waits on a high ledge: Armin below is too low for a charge, so it jumps
            // down at him, and the jump drops the platform hanging behind it.
            Ground("Goat Ledge", new Vector2(12, 0.05f), new Vector2(2, 0.7f)).layer = LayerMask.NameToLayer("Platform");
            Face(Goat(new Vector2(11.3f, 0.85f)), -1).GetComponent<Goat>().platform = GoatPlatform(new Vector2(13.5f, 1.2f));
        };
    }

    /// <summary>
    /// Platform ground, top at y -0.3, from x left to right, walled at both ends by Block walls.
    /// The enemies walk on the Platform layer and stun against Block.
    /// </summary>
    public static void Floor(float left, float right) {
        Ground("Floor", new Vector2((left + right) / 2, -0.5f), new Vector2(right - left, 0.4f)).layer = LayerMask.NameToLayer("Platform");
        Ground("Left Wall", new Vector2(left - 0.1f, 0.7f), new Vector2(0.2f, 2)).layer = LayerMask.NameToLayer("Block");
        Ground("Right Wall", new Vector2(right + 0.1f, 0.7f), new Vector2(0.2f, 2)).layer = LayerMask.NameToLayer("Block");
    }

    public static GameObject Face(GameObject g, float x) {
        g.transform.localScale = new Vector3(x, 1, 1);
        return g;
    }

    /// <summary>
    /// A hedgehog, 0.18 above its feet at at, with the spine pool it shoots from and a Mushroom
    /// to drop.
    /// </summary>
    public static GameObject Hedgehog(Vector2 at) {
        GameObject g = Enemy("Hedgehog", at, new Vector2(0, -0.06f), new Vector2(0.24f, 0.24f), 20);
        // Its animator's own rate is its idle's: a spike or a volley of spines, played at that
        // rate, takes a second.
        g.GetComponent<TelnorixAnimator>().frameRate = 3;
        Hedgehog hedgehog = Add<Hedgehog>(g);
        LoadSheets(hedgehog, "Sheets/Hedgehog");
        LoadSheets(Add<Liftable>(g), "Sheets/Hedgehog");
        Set(hedgehog, "m_WhatIsGround", WhatIsGround());
        hedgehog.hurt = Resources.Load<AudioClip>("Sound/Enemy Hurt");
        GameObject drop = Drop("Mushroom", g.transform);
        Add<ItemDrop>(drop).item = Item("Mushroom");
        hedgehog.drop = drop;
        // One pool a level, made with its first hedgehog.
        if (GameObject.Find("HedgehogSpinePool") == null) {
            SpinePool();
        }
        return g;
    }

    static void SpinePool() {
        GameObject poolObject = Obj("HedgehogSpinePool");
        HedgehogSpinePool pool = Add<HedgehogSpinePool>(poolObject);
        LoadSheets(pool, "Sheets/Hedgehog");
        pool.spines = new System.Collections.Generic.List<HedgehogSpine>();
        for (int i = 0; i < 8; i++) {
            // On Projectile, the spine's own box meets Armin's Parry box: a guard in time sends it
            // back. Its sheets' attack box is solid: it meets Armin's trigger body as a trigger, and
            // an enemy's solid body, as the hedgehog's it is made in, only as a collision.
            GameObject spine = Body("Spine", poolObject.transform, new Vector2(0.08f, 0.04f), true);
            spine.layer = LayerMask.NameToLayer("Projectile");
            Add<Rigidbody2D>(spine).gravityScale = 0;
            Add<TelnorixAnimator>(spine);
            pool.spines.Add(Add<HedgehogSpine>(spine));
            spine.SetActive(false);
        }
    }

    /// <summary>
    /// A goat, 0.45 above its feet at at, dropping a Goat Hoof.
    /// </summary>
    public static GameObject Goat(Vector2 at) {
        GameObject g = Enemy("Goat", at, new Vector2(0, -0.2f), new Vector2(0.4f, 0.5f), 40);
        Goat goat = Add<Goat>(g);
        LoadSheets(goat, "Sheets/Goat");
        Set(goat, "m_WhatIsGround", WhatIsGround());
        goat.hurt = Resources.Load<AudioClip>("Sound/Enemy Hurt");
        goat.drop = Drop("Goat Hoof", g.transform);
        Add<Hoof>(goat.drop).item = Item("Goat Hoof");
        return g;
    }

    /// <summary>
    /// A platform that falls when the goat it belongs to makes a jump attack, and breaks at the
    /// third hit it takes.
    /// </summary>
    public static GoatPlatform GoatPlatform(Vector2 at) {
        GameObject g = Obj("Goat Platform");
        g.layer = LayerMask.NameToLayer("Platform");
        g.transform.position = at;
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        Rigidbody2D body = Add<Rigidbody2D>(g);
        body.bodyType = RigidbodyType2D.Kinematic;
        body.freezeRotation = true;
        BoxCollider2D box = Add<BoxCollider2D>(g);
        // Its bottom just above the foot of the probe that finds the ground, 0.48 below, so the
        // ground is found once the box rests on it.
        box.offset = new Vector2(0, -0.275f);
        box.size = new Vector2(0.4f, 0.4f);
        Add<TelnorixAnimator>(g);
        GoatPlatform platform = Add<GoatPlatform>(g);
        LoadSheets(platform, "Sheets/GoatPlatform");
        Set(platform, "whatIsGround", WhatIsGround());
        return platform;
    }

    /// <summary>
    /// The training dummy: Armin's hits knock it about; the Scarecrow flag, set when it explodes,
    /// keeps it broken. It drops an Apple.
    /// </summary>
    public static GameObject Scarecrow(Vector2 at) {
        GameObject g = Body("Scarecrow", null, new Vector2(0.16f, 0.5f), true);
        g.transform.position = at;
        Add<TelnorixAnimator>(g);
        Scarecrow scarecrow = Add<Scarecrow>(g);
        LoadSheets(scarecrow, "Sheets/Scarecrow");
        scarecrow.flag = Resources.Load<QuestFlag>("Flags/Scarecrow");
        scarecrow.drop = Drop("Apple", g.transform);
        Add<ItemDrop>(scarecrow.drop).item = Item("Apple");
        return g;
    }

    /// <summary>
    /// The arrow that falls at at once a second until the scarecrow is broken; parried, it breaks
    /// the scarecrow named "Scarecrow".
    /// </summary>
    public static GameObject OutsideArrow(Vector2 at) {
        GameObject g = Body("Outside Arrow", null, new Vector2(0.2f, 0.3f), true);
        g.transform.position = at;
        Add<Rigidbody2D>(g).bodyType = RigidbodyType2D.Kinematic;
        Add<TelnorixAnimator>(g);
        OutsideArrow arrow = Add<OutsideArrow>(g);
        LoadSheets(arrow, "Sheets/OutsideArrow");
        arrow.destroyScarecrow = Resources.Load<QuestFlag>("Flags/Scarecrow");
        GameObject fallen = Obj("Fallen Arrows", g.transform);
        Add<SpriteRenderer>(Obj("Sprite", fallen.transform));
        arrow.FallenArrows = Add<TelnorixAnimator>(fallen);
        arrow.FallenArrows.mySheet = Resources.Load<Sheet>("Sheets/OutsideArrow/fallen");
        return g;
    }

    static LayerMask WhatIsGround() {
        return LayerMask.GetMask("Default", "Block", "Platform");
    }

    /// <summary>
    /// An enemy's root: its hurtbox, solid so it stands on the ground, its body, Life, the sprite
    /// and animator, and a health bar over it.
    /// </summary>
    static GameObject Enemy(string name, Vector2 at, Vector2 offset, Vector2 size, int health) {
        GameObject g = Body(name, null, size, false);
        g.transform.position = at;
        g.GetComponent<BoxCollider2D>().offset = offset;
        Add<Rigidbody2D>(g).freezeRotation = true;
        Life life = Add<Life>(g);
        life.maxHealth = life.health = health;
        Add<TelnorixAnimator>(g);
        // EnemyHealthBar reads the Life two levels up and shows the frame only while health moves.
        GameObject frame = Obj("Health Frame", g.transform);
        frame.transform.localPosition = new Vector3(0, offset.y + size.y / 2 + 0.06f);
        Add<SpriteRenderer>(frame);
        GameObject bar = Obj("Health", frame.transform);
        Add<SpriteRenderer>(bar);
        Add<EnemyHealthBar>(bar);
        return g;
    }

    /// <summary>
    /// An object on Hurtbox with a box of the given size and a "Sprite" child.
    /// </summary>
    static GameObject Body(string name, Transform parent, Vector2 size, bool trigger) {
        GameObject g = Obj(name, parent);
        g.layer = LayerMask.NameToLayer("Hurtbox");
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        BoxCollider2D box = Add<BoxCollider2D>(g);
        box.size = size;
        box.isTrigger = trigger;
        return g;
    }

    /// <summary>
    /// The drop an enemy leaves, waiting inactive on it until Engine.DropGeneric throws it; its
    /// ItemDrop or Hoof gives the item to Armin at a touch.
    /// </summary>
    static GameObject Drop(string item, Transform owner) {
        GameObject g = Obj(item, owner);
        g.SetActive(false);
        Add<Rigidbody2D>(g).freezeRotation = true;
        Add<BoxCollider2D>(g).size = new Vector2(0.1f, 0.1f);
        Add<SpriteRenderer>(Obj("Sprite", g.transform));
        return g;
    }

    static Insignia.Item Item(string name) {
        return Resources.Load<Insignia.Item>("Items/" + name);
    }
}
