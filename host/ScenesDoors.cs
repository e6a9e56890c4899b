using UnityEngine;

/// <summary>
/// Doors and the scenes they join: the door and "Scene Instances" builders, the hub's doors, and
/// "02_Doors", with two doors linked inside it and two ways back to the hub.
/// </summary>
public static partial class Scenes {

    public const string DoorsLevel = "02_Doors";

    /// <summary>
    /// A door standing at position: a trigger where Armin stands in front of it (he arrives 0.32
    /// above it), its "Affordance" animation and its "ButtonPrompt" (shown while Armin can press
    /// Up at a door that isn't automatic). It leads to the door doorName, in sceneName or, with no
    /// sceneName, in this scene.
    /// </summary>
    public static GameObject Door(string name, Vector2 position, string sceneName, string doorName, bool automatic) {
        GameObject doorObject = Obj(name);
        doorObject.layer = LayerMask.NameToLayer("Triggers");
        doorObject.transform.position = position;
        BoxCollider2D box = Add<BoxCollider2D>(doorObject);
        box.isTrigger = true;
        box.offset = new Vector2(0, 0.32f);
        box.size = new Vector2(0.32f, 0.48f);
        Door door = Add<Door>(doorObject);
        door.sceneName = sceneName;
        door.doorName = doorName;
        door.triggerOnCollision = automatic;

        GameObject affordance = Obj("Affordance", doorObject.transform);
        Add<SpriteRenderer>(affordance);
        LoadSheets(Add<TelnorixAnimator>(affordance), "Sheets/Door");

        GameObject prompt = Obj("ButtonPrompt", doorObject.transform);
        prompt.transform.localPosition = new Vector3(0, 0.8f);
        ButtonPrompt button = Add<ButtonPrompt>(prompt);
        button.backgroundSprite = Add<SpriteRenderer>(prompt);
        button.buttonSprite = Add<SpriteRenderer>(Obj("Button", prompt.transform));
        button.button = InputConfig.InputButton.up;
        prompt.SetActive(false);
        return doorObject;
    }

    /// <summary>
    /// The scene's "Scene Instances": its background colour, its music (a clip under Music/) and
    /// the camera's alternate focus.
    /// </summary>
    public static SceneInstances Instances(Color background, string music, Transform altCameraFocus) {
        SceneInstances instances = Add<SceneInstances>(Obj("Scene Instances"));
        instances.backgroundColour = background;
        instances.music = Resources.Load<AudioClip>(music);
        instances.altCameraFocus = altCameraFocus;
        return instances;
    }

    /// <summary>
    /// The hub's doors on a floor of their own beyond x 20, walled at its end, and the hub's music
    /// unless its level has a Scene Instances already.
    /// </summary>
    static void BuildHubDoors() {
        float end = 20;
        foreach (var (door, x, scene, arrive) in HubDoors) {
            Door(door, new Vector2(x, -0.34f), scene, arrive, false);
            end = Mathf.Max(end, x + 2);
        }
        Ground("Hub Doors Floor", new Vector2((19 + end) / 2, -0.5f), new Vector2(end - 19, 0.4f));
        Ground("Hub Doors Wall", new Vector2(end, 0.5f), new Vector2(0.4f, 2.4f));
        if (GameObject.Find("Scene Instances") == null) {
            Instances(new Color(0.2f, 0.3f, 0.5f), "Music/Start", null);
        }
    }

    static void BuildDoorsLevel() {
        Instances(new Color(0.3f, 0.2f, 0.2f), "Music/Doors", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(12, 0.4f));
        Ground("West Wall", new Vector2(-6, 0.5f), new Vector2(0.4f, 2.4f));
        // Its top at 0.9 is out of a jump's reach: the lower door is the way up.
        Ground("Ledge", new Vector2(3, 0.7f), new Vector2(2, 0.4f));
        Door("Door to 01_Start", new Vector2(-4, -0.34f), FirstLevel, "Door to 02_Doors", false);
        Door("Lower Door", new Vector2(0, -0.34f), "", "Ledge Door", false);
        Door("Ledge Door", new Vector2(3, 0.86f), DoorsLevel, "Lower Door", false);
        Door("East Exit", new Vector2(5.6f, -0.34f), FirstLevel, "Door to 02_Doors", true);
    }
}
