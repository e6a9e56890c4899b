/*
 * Builds the interaction level from code: the floor and hub door, a well to look into, an elder
 * and a crow that speak, a key tip, and captions switched along the road. Npc assembles each
 * talking character: a sprite and animator, a Prompt child whose trigger box sits where Armin
 * stands, a hidden button prompt, and speech bubbles. Sequences loads the named event sequences,
 * in the given order, into a new SequencePlayer on a GameObject. Npc calls Sequences only after
 * the Prompt exists, then gives the returned player its Popup.
 */
using Retro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The interaction level: a well to look into (an Interest), the elder who talks (a Prompt, pressed),
/// a crow that caws as Armin passes (a Prompt triggered on collision), a tip and captions by position.
/// </summary>
public static partial class Scenes {

    public const string Interaction = "02_Interaction";

    static void BuildInteraction() {
        Instances(new Color(0.5f, 0.6f, 0.7f), "Music/Interaction", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        HubDoorBack(Interaction, -4);

        GameObject well = Obj("Well");
        well.transform.position = new Vector3(-1.2f, -0.14f);
        // Being a trigger on the Triggers layer, the well's box reports overlaps without blocking
        // Armin's movement.
        well.layer = LayerMask.NameToLayer("Triggers");
        Add<SpriteRenderer>(Obj("Sprite", well.transform));
        Add<TelnorixAnimator>(well).mySheet = Resources.Load<Sheet>("Sheets/Well/s_shine");
        BoxCollider2D wellBox = Add<BoxCollider2D>(well);
        wellBox.isTrigger = true;
        wellBox.size = new Vector2(0.3f, 0.3f);
        Add<Interest>(well);
        Sequences(well, "Well_Look");

        // Npc already added a TelnorixAnimator, so its sheet is set through GetComponent rather
        // than by adding a second one.
        GameObject elder = Npc("Elder", 1.2f, "Elder_Greeting", "Elder_Again");
        elder.GetComponent<TelnorixAnimator>().mySheet = Resources.Load<Sheet>("Sheets/Elder/s_idle");
        // With gravity off, the body stays at the height Npc placed it, y -0.14, instead of
        // falling.
        Add<Rigidbody2D>(elder).gravityScale = 0;
        Add<GenericActor>(elder);
        // The crow gets only what Npc builds: no sheet, body or GenericActor, unlike the elder.
        Npc("Crow", 2.6f, "Crow_Caw", "Crow_Friend");

        GameObject tip = Obj("Tip");
        tip.transform.position = new Vector3(-1.2f, 0.2f);
        tip.layer = LayerMask.NameToLayer("Triggers");
        Add<SpriteRenderer>(tip).sprite = Resources.Load<Sprite>("Art/Keys/Up");
        BoxCollider2D tipBox = Add<BoxCollider2D>(tip);
        tipBox.isTrigger = true;
        // Offset -0.3 drops the box below the key sprite: from y 0.2 its centre lands at y -0.1.
        tipBox.offset = new Vector2(0, -0.3f);
        tipBox.size = new Vector2(0.4f, 0.3f);
        Add<Tip>(tip);

        GameObject captionsObject = Obj("Captions");
        CaptionsLogic captions = Add<CaptionsLogic>(captionsObject);
        string[] lines = { "Up by the well to look in", "Up by the elder to talk; Jump pages on", "Crows caw as you pass", "The road goes on east" };
        // Five marker positions against four caption lines; the loops and tuple assignments below
        // index 0–4 and 0–3 directly, so both arrays must keep these lengths.
        float[] from = { -2f, -0.5f, 1.8f, 3.2f, 4.5f };
        Transform[] markers = new Transform[5];
        for (int i = 0; i < 5; i++) {
            markers[i] = Obj("Marker " + (i + 1)).transform;
            markers[i].position = new Vector3(from[i], 0);
        }
        Text[] texts = new Text[4];
        for (int i = 0; i < 4; i++) {
            texts[i] = Label("Caption " + (i + 1), captionsObject.transform);
            texts[i].text = lines[i];
        }
        (captions.marker1, captions.marker2, captions.marker3, captions.marker4, captions.marker5) = (markers[0], markers[1], markers[2], markers[3], markers[4]);
        (captions.caption1, captions.caption2, captions.caption3, captions.caption4) = (texts[0], texts[1], texts[2], texts[3]);
    }

    /// <summary>
    /// Someone to talk to: its sprite and animator, a Prompt to stand by (Armin stands 0.2 left of
    /// it), speech bubbles above, and the sequence player, added last so that its Start refreshes
    /// the Prompt after the Prompt's own Start.
    /// </summary>
    static GameObject Npc(string name, float x, params string[] sequences) {
        GameObject npc = Obj(name);
        npc.transform.position = new Vector3(x, -0.14f);
        Add<SpriteRenderer>(Obj("Sprite", npc.transform));
        Add<TelnorixAnimator>(npc);

        GameObject promptObject = Obj("Prompt", npc.transform);
        promptObject.layer = LayerMask.NameToLayer("Triggers");
        // With the Prompt at local y 0.3 (world y 0.16) and the box offset -0.3, the box centre is
        // back at y -0.14, 0.2 left of the character.
        promptObject.transform.localPosition = new Vector3(0, 0.3f);
        BoxCollider2D box = Add<BoxCollider2D>(promptObject);
        box.isTrigger = true;
        box.offset = new Vector2(-0.2f, -0.3f);
        box.size = new Vector2(0.5f, 0.4f);
        Add<SpriteRenderer>(Obj("Sprite", promptObject.transform));
        Add<TelnorixAnimator>(promptObject);
        // The button prompt starts inactive.
        Add<SpriteRenderer>(Obj("ButtonPrompt", promptObject.transform)).gameObject.SetActive(false);
        LoadSheets(Add<Prompt>(promptObject), "Sheets/Prompt");

        // The bubbles are parented to the same character whose player receives them.
        Sequences(npc, sequences).popupText = Popup(npc);
        return npc;
    }

    /// <summary>
    /// The speech bubbles above someone, for the Popup events of its sequence player.
    /// </summary>
    static PopupText Popup(GameObject speaker) {
        GameObject popupObject = Obj("Popup", speaker.transform);
        popupObject.transform.localPosition = new Vector3(0, 0.3f);
        PopupText popup = Add<PopupText>(popupObject);
        // Three bubbles, each with a Text and a blank backing sprite, join textBoxes in order 0 to
        // 2.
        for (int i = 0; i < 3; i++) {
            GameObject boxObject = Obj("Bubble " + i, popupObject.transform);
            PopupTextBox bubble = Add<PopupTextBox>(boxObject);
            bubble.text = Add<Text>(boxObject);
            bubble.sprite = Add<SpriteRenderer>(Obj("Back", boxObject.transform));
            bubble.sprite.sprite = Resources.Load<Sprite>("Art/Blank");
            popup.textBoxes.Add(bubble);
        }
        return popup;
    }

    static SequencePlayer Sequences(GameObject g, params string[] names) {
        SequencePlayer player = Add<SequencePlayer>(g);
        foreach (string n in names) {
            // A name must match an asset under Resources/Sequences/Interaction, since the path is
            // that folder plus the name.
            player.sequences.Add(Resources.Load<EventSequence>("Sequences/Interaction/" + n));
        }
        return player;
    }
}
