using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "10_Developer", behind the hub's last door: the developer aids. A script read out when Armin
/// walks in, the frame rate, the music's beats, a flag whose animator state counts its frames, and
/// the GIF recorder's sample, cubes falling from a spawner into a killer's box.
/// </summary>
public static partial class Scenes {

    public const string DeveloperLevel = "10_Developer";

    static void BuildDeveloper() {
        Instances(new Color(0.2f, 0.25f, 0.2f), "Music/Developer", null);
        Ground("Floor", new Vector2(2, -0.5f), new Vector2(10, 0.4f));
        Ground("West Wall", new Vector2(-3, 0.5f), new Vector2(0.4f, 2.4f));
        Ground("East Wall", new Vector2(7, 0.5f), new Vector2(0.4f, 2.4f));
        HubDoorBack(DeveloperLevel, 0);

        Add<Text>(Obj("Script_Text"));
        Add<ScriptReader>(Area("Script Reader", 1, new Vector2(0.5f, 1))).dialogue = Resources.Load<TextAsset>("Scripts/Developer");
        Add<FramesPerSecond>(Obj("Frames Per Second"));
        MusicSync sync = Add<MusicSync>(GameObject.Find("Music"));
        sync.source = sync.GetComponent<AudioSource>();
        sync.BPM = 120;

        Add<Animator>(At(Obj("Flag"), 2)).PlayState(Resources.Load<AnimationClip>("Animations/Flag Wave"), ScriptableObject.CreateInstance<FrameCounter>());

        GameObject cube = Player.Asset(() => {
            GameObject c = Obj("Cube");
            Add<BoxCollider>(c);
            Add<Rigidbody>(c);
            return c;
        });
        GameObject spawner = Obj("Cube Spawner");
        spawner.transform.position = new Vector3(4, 5);
        Add<CubeSpawner>(spawner).CubePrefab = cube.transform;
        GameObject killer = Obj("Cube Killer");
        killer.transform.position = new Vector3(4, 0);
        BoxCollider box = Add<BoxCollider>(killer);
        box.isTrigger = true;
        box.size = new Vector3(4, 1, 4);
        Add<CubeKiller>(killer);
    }
}
