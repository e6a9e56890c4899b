using UnityEngine;

/// <summary>
/// The loot level: a chest holding an Apple, a second Apple, a Mushroom, a Health Orb and two
/// coins on the floor, and a door back to the hub.
/// </summary>
public static partial class Scenes {

    public const string LootLevel = "05_Loot";

    static void BuildLoot() {
        Instances(new Color(0.45f, 0.4f, 0.3f), "Music/Loot", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));

        GameObject chest = Obj("Chest");
        chest.transform.position = new Vector3(0.4f, -0.14f);
        chest.layer = LayerMask.NameToLayer("Triggers");
        BoxCollider2D reach = Add<BoxCollider2D>(chest);
        reach.isTrigger = true;
        reach.size = new Vector2(0.32f, 0.32f);
        Add<SpriteRenderer>(Obj("Sprite", chest.transform));
        Add<TelnorixAnimator>(chest);
        Add<SpriteRenderer>(Obj("ButtonPrompt", chest.transform)).gameObject.SetActive(false);
        Chest script = Add<Chest>(chest);
        LoadSheets(script, "Sheets/Chest");
        script.questflag = Resources.Load<QuestFlag>("QuestFlags/Loot_Chest");
        script.drop = Drop("Items/Apple", chest.transform, Vector2.zero);
        script.drop.SetActive(false);

        Drop("Items/Apple", null, new Vector2(1.2f, -0.25f));
        Drop("Items/Health Orb", null, new Vector2(-0.8f, -0.25f));
        Door("Door to 01_Start", new Vector2(3, -0.34f), FirstLevel, "Door to 05_Loot", false);
        GameObject coin = CoinPrefab();
        Object.Instantiate(coin, new Vector3(2, -0.25f), Quaternion.identity);
        Object.Instantiate(coin, new Vector3(2.3f, -0.25f), Quaternion.identity);
        Drop("Items/Mushroom", null, new Vector2(2.6f, -0.25f));
    }

    /// <summary>
    /// An item lying in the level (or held, inactive, by a chest): a body that falls and lands,
    /// picked up when Armin touches it.
    /// </summary>
    public static GameObject Drop(string item, Transform parent, Vector2 position) {
        GameObject drop = Obj("Drop", parent);
        drop.transform.position = position;
        Add<Rigidbody2D>(drop).freezeRotation = true;
        Add<BoxCollider2D>(drop).size = new Vector2(0.1f, 0.1f);
        Add<SpriteRenderer>(Obj("Sprite", drop.transform));
        Add<ItemDrop>(drop).item = Resources.Load<Insignia.Item>(item);
        return drop;
    }
}
