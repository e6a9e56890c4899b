using Tiled2Unity;
using UnityEngine;

/// <summary>
/// The first level, "01_Start": walking right from the start, Armin meets a solid platform, a
/// one-way platform to drop through, a cliff whose face is a wall to slide down and jump off and
/// whose top edge is a ledge, stairs down from the cliff top, and a slope platform; behind them,
/// backgrounds that follow the camera. Its Tiled map draws the level and holds its ground boxes.
/// </summary>
public static partial class Scenes {

    static void BuildStart() {
        int walls = LayerMask.NameToLayer("Walls");
        GameObject floor = Ground("Floor", new Vector2(4, -0.5f), new Vector2(40, 0.4f));
        GameObject crate = Ground("Crate", new Vector2(1.3f, -0.05f), new Vector2(0.6f, 0.1f));
        crate.layer = LayerMask.NameToLayer("Block");

        GameObject oneWay = Ground("One-way Platform", new Vector2(2.5f, 0.03f), new Vector2(0.6f, 0.04f));
        oneWay.layer = LayerMask.NameToLayer("Platform_OneWay");
        Add<Platform>(oneWay).fallThrough = true;

        // Too high to reach the ledge from the floor; from the one-way platform a jump reaches it.
        // A wall, whose top is ground to stand on.
        GameObject cliff = Ground("Cliff", new Vector2(3.7f, 0.25f), new Vector2(1, 1.1f));
        cliff.layer = walls;
        GameObject cliffTop = Ground("Cliff Top", new Vector2(3.71f, 0.79f), new Vector2(0.98f, 0.02f));
        Transform objectLayer = BuildMap();
        foreach (GameObject box in new[] { floor, crate, oneWay, cliff, cliffTop }) {
            box.transform.SetParent(objectLayer, true);
            Add<RectangleObject>(box);
        }
        GameObject ledge = Obj("Ledge");
        ledge.layer = walls;
        ledge.tag = "Ledge";
        ledge.transform.position = new Vector3(3.21f, 0.8f);
        BoxCollider2D grip = Add<BoxCollider2D>(ledge);
        grip.isTrigger = true;
        grip.offset = new Vector2(0, -0.1f);
        grip.size = new Vector2(0.02f, 0.2f);

        // Stairs down to the right from the cliff top: steps on the Stairs layer, solid only to
        // Armin's Physics box while the trigger has put it on that layer.
        GameObject steps = Obj("Stair Steps");
        for (int i = 0; i < 21; i++) {
            GameObject step = Ground("Step " + i, new Vector2(4.225f + 0.05f * i, 0.225f - 0.025f * i), new Vector2(0.05f, 1.05f - 0.05f * i));
            step.layer = LayerMask.NameToLayer("Stairs");
            step.transform.SetParent(steps.transform, true);
        }
        GameObject stairs = Obj("Stairs");
        stairs.layer = LayerMask.NameToLayer("Triggers");
        stairs.transform.position = new Vector3(4.725f, 0.45f);
        BoxCollider2D area = Add<BoxCollider2D>(stairs);
        area.isTrigger = true;
        area.size = new Vector2(1.25f, 1.5f);
        Add<Stairs>(stairs);

        // A slope platform: the engine's slanted collider, here the foot line it spans and steps
        // rising along it, solid while Platform finds Armin not blocking it (as with up held at its foot).
        GameObject slope = Obj("Slope");
        slope.layer = LayerMask.NameToLayer("Platform_OneWay");
        slope.transform.position = new Vector3(7, 0);
        BoxCollider2D foot = Add<BoxCollider2D>(slope);
        foot.offset = new Vector2(0, -0.3f);
        foot.size = new Vector2(1, 0);
        for (int k = 1; k <= 6; k++) {
            BoxCollider2D rise = Add<BoxCollider2D>(slope);
            rise.offset = new Vector2(0.025f + 0.025f * k, 0.025f * k - 0.3f);
            rise.size = new Vector2(0.95f - 0.05f * k, 0.05f * k);
        }
        Add<Platform>(slope).slope = true;

        BuildBackgrounds();
    }

    /// <summary>
    /// The level's Tiled map as the importer leaves it: tile layers drawn by meshes, the foliage at
    /// half opacity, a torch whose two frames take turns, and the object layer for the ground
    /// boxes, which it returns.
    /// </summary>
    static Transform BuildMap() {
        GameObject map = Obj("01_Start Map");
        Transform ground = MapLayer("Ground", map.transform);
        Add<TiledInitialShaderProperties>(MapLayer("Foliage", map.transform).GetChild(0).gameObject).InitialOpacity = 0.5f;
        for (int i = 0; i < 2; i++) {
            GameObject frame = Obj("Torch frame " + (i + 1), ground);
            frame.transform.position = new Vector3(0.6f, 0.1f);
            Add<MeshRenderer>(frame);
            TileAnimator animator = Add<TileAnimator>(frame);
            animator.StartTime = 0.25f * i;
            animator.Duration = 0.25f;
            animator.TotalAnimationTime = 0.5f;
        }
        GameObject objects = Obj("Collision", map.transform);
        Add<ObjectLayer>(objects).Color = new Color(0.6f, 0.6f, 0.6f);
        return objects.transform;
    }

    /// <summary>
    /// A tile layer and the mesh that draws its tiles.
    /// </summary>
    static Transform MapLayer(string name, Transform map) {
        GameObject layer = Obj(name, map);
        Add<TileLayer>(layer);
        Add<MeshRenderer>(Obj(name + " Mesh", layer.transform));
        return layer.transform;
    }

    static void BuildBackgrounds() {
        Sprite blank = Resources.Load<Sprite>("Art/Blank");
        GameObject hills = Obj("Hills");
        hills.transform.localScale = new Vector3(10, 3, 1);
        Add<SpriteRenderer>(hills).sprite = blank;
        Parallax parallax = Add<Parallax>(hills);
        parallax.alignAtSpawnPosition = true;
        parallax.xFactor = parallax.yFactor = 0.7f;
        for (int i = 0; i < 2; i++) {
            GameObject clouds = Obj("Clouds " + (i + 1));
            clouds.transform.position = new Vector3(3.2f * i, 0.6f, 5);
            clouds.transform.localScale = new Vector3(10, 1, 1);
            Add<SpriteRenderer>(clouds).sprite = blank;
            Add<InfiniteScroll>(clouds).parallaxFactor = 0.9f;
        }
    }
}
