using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Retro;

/// <summary>
/// Plays a Retro.Sheet: its sprites at frameRate on the object's SpriteRenderer, its hitbox groups
/// as BoxCollider2D children carrying ColliderInfo, and its per-frame properties as
/// ApplyFrameProperties messages to its object and those above it. A sheet plays once or loops,
/// over all its frames or a range, or once before handing on to a second sheet (a transition).
/// </summary>
public class TelnorixAnimator : MonoBehaviour {

    public Sheet mySheet;
    public float frameRate = 12;
    public bool looping = true;
    public bool paused;
    // Frames advance on unscaled time, so a menu's animation runs while the game is paused.
    public bool unscaledTime;

    private static TelnorixPrefs prefs;

    private SpriteRenderer spriteRenderer;
    private int currentFrame, startFrame, endFrame;
    private int playedFrames, loops;
    private float frameTimer;
    private bool playing, begun;
    // The frame rate set on the animator, kept at its first play; -1 until then.
    private float ownFrameRate = -1;

    // The second sheet of a transition, with its frame rate and looping.
    private Sheet nextSheet;
    private float nextFrameRate;
    private bool nextLooping;

    private bool inHitStop;
    private float hitStopEnd;
    private Rigidbody2D frozenBody;
    private Vector2 frozenVelocity;
    private float frozenGravity;

    // One child collider per hitbox layer, in group then layer order.
    private List<BoxCollider2D> boxes = new List<BoxCollider2D>();

    /// <summary>
    /// Plays at the animator's own rate, the frame rate it had before its first play, whatever
    /// rate the sheets before were given.
    /// </summary>
    public void Play(Sheet sheet) {
        Play(sheet, OwnFrameRate(), false, false);
    }

    public void Play(Sheet sheet, bool loop) {
        Play(sheet, OwnFrameRate(), loop, false);
    }

    public void Play(Sheet sheet, float fps) {
        Play(sheet, fps, false, false);
    }

    public void Play(Sheet sheet, float fps, bool loop) {
        Play(sheet, fps, loop, false);
    }

    /// <summary>
    /// Asked for the sheet it is still playing, it only takes the new rate and looping and keeps
    /// its frame, unless restart is set; so callers may ask every frame. A sheet that has played
    /// to its end plays again.
    /// </summary>
    public void Play(Sheet sheet, float fps, bool loop, bool restart) {
        Play(sheet, 0, sheet.spriteList.Count - 1, fps, loop, restart);
    }

    public void Play(Sheet sheet, int start, int end, float fps, bool loop) {
        Play(sheet, start, end, fps, loop, false);
    }

    /// <summary>
    /// Plays frames start to end. A start past the end holds the start frame.
    /// </summary>
    public void Play(Sheet sheet, int start, int end, float fps, bool loop, bool restart) {
        OwnFrameRate();
        frameRate = fps;
        looping = loop;
        nextSheet = null;
        if (sheet == mySheet && !restart && playing && begun) {
            return;
        }
        Begin(sheet, start, Mathf.Min(end, sheet.spriteList.Count - 1));
    }

    public void PlayTransition(Sheet first, float firstFps, Sheet second, float secondFps) {
        PlayTransition(first, firstFps, second, secondFps, true, false);
    }

    public void PlayTransition(Sheet first, float firstFps, Sheet second, float secondFps, bool loop) {
        PlayTransition(first, firstFps, second, secondFps, loop, false);
    }

    /// <summary>
    /// Plays first once, then second, looping or not. While either is showing, a call without
    /// restart changes nothing.
    /// </summary>
    public void PlayTransition(Sheet first, float firstFps, Sheet second, float secondFps, bool loop, bool restart) {
        if (!restart && (mySheet == first || mySheet == second) && begun) {
            return;
        }
        Play(first, 0, first.spriteList.Count - 1, firstFps, false, true);
        nextSheet = second;
        nextFrameRate = secondFps;
        nextLooping = loop;
    }

    /// <summary>
    /// A sheet set in the scene that no script has played yet plays looping from the start. That
    /// play leaves begun unset, so a script's first play of the same sheet starts it afresh.
    /// </summary>
    void Start() {
        if (!begun && mySheet != null) {
            Play(mySheet, frameRate, true);
            begun = false;
        }
    }

    private float OwnFrameRate() {
        if (ownFrameRate < 0) {
            ownFrameRate = frameRate;
        }
        return ownFrameRate;
    }

    public Sheet GetSheet() {
        return mySheet;
    }

    public bool IsPlaying() {
        return playing;
    }

    public bool IsPlayingSheet(Sheet sheet) {
        return playing && mySheet == sheet;
    }

    public int GetCurrentFrame() {
        return currentFrame;
    }

    /// <summary>
    /// Frames advanced since the sheet started, loops included.
    /// </summary>
    public int GetPlayedFrames() {
        return playedFrames;
    }

    public int GetLoops() {
        return loops;
    }

    /// <summary>
    /// Stops looping: the sheet ends after its last frame.
    /// </summary>
    public void Finish() {
        looping = false;
    }

    public SpriteRenderer GetSpriteRenderer() {
        if (spriteRenderer == null) {
            Transform child = transform.Find("Sprite");
            spriteRenderer = child != null ? child.GetComponent<SpriteRenderer>() : GetComponentInChildren<SpriteRenderer>(true);
        }
        return spriteRenderer;
    }

    public bool IsInHitStop() {
        return inHitStop;
    }

    /// <summary>
    /// Holds the frame and freezes the body for the time given. The hold starts at the call, so
    /// it works called alone; the returned routine, given to StartCoroutine, waits it out.
    /// </summary>
    public IEnumerator HitStop(float time) {
        hitStopEnd = Mathf.Max(hitStopEnd, Time.time + time);
        if (!inHitStop) {
            inHitStop = true;
            paused = true;
            frozenBody = GetComponent<Rigidbody2D>();
            if (frozenBody != null) {
                frozenVelocity = frozenBody.velocity;
                frozenGravity = frozenBody.gravityScale;
                frozenBody.velocity = Vector2.zero;
                frozenBody.gravityScale = 0;
            }
        }
        return WaitForHitStop();
    }

    private IEnumerator WaitForHitStop() {
        while (inHitStop) {
            yield return null;
        }
    }

    void Update() {
        if (inHitStop && Time.time >= hitStopEnd) {
            EndHitStop();
        }
        if (!playing || paused || frameRate <= 0) {
            return;
        }
        frameTimer += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        while (playing && frameTimer >= 1f / frameRate) {
            frameTimer -= 1f / frameRate;
            Advance();
        }
    }

    private void EndHitStop() {
        inHitStop = false;
        paused = false;
        if (frozenBody != null) {
            frozenBody.velocity = frozenVelocity;
            frozenBody.gravityScale = frozenGravity;
            frozenBody = null;
        }
    }

    private void Advance() {
        if (currentFrame < endFrame) {
            currentFrame++;
            playedFrames++;
            ShowFrame();
        } else if (looping) {
            currentFrame = startFrame;
            playedFrames++;
            loops++;
            UnbanBoxes();
            ShowFrame();
        } else if (nextSheet != null) {
            Sheet second = nextSheet;
            Play(second, 0, second.spriteList.Count - 1, nextFrameRate, nextLooping, true);
        } else {
            playing = false;
        }
    }

    private void Begin(Sheet sheet, int start, int end) {
        mySheet = sheet;
        begun = true;
        startFrame = start;
        endFrame = end;
        currentFrame = start;
        playedFrames = 0;
        loops = 0;
        frameTimer = 0;
        playing = sheet.spriteList.Count > 0;
        GetSpriteRenderer();
        BuildBoxes();
        UnbanBoxes();
        if (playing) {
            ShowFrame();
        }
    }

    private void ShowFrame() {
        spriteRenderer.sprite = mySheet.spriteList[currentFrame];
        PlaceBoxes();
        if (mySheet.propertiesList != null && currentFrame < mySheet.propertiesList.Count && mySheet.propertiesList[currentFrame] != null) {
            // Upwards: a bookcase hears the frames of its "Background Bookcase" child's animator.
            SendMessageUpwards("ApplyFrameProperties", mySheet.propertiesList[currentFrame], SendMessageOptions.DontRequireReceiver);
        }
        if (AnimationEffectPool.current != null) {
            AnimationEffectPool.current.ApplyEffects(this);
        }
    }

    /// <summary>
    /// Gives every colliding hitbox layer of the sheet a child collider, named for its box type
    /// and on the physics layer that the box type has in the TelnorixPrefs asset.
    /// </summary>
    private void BuildBoxes() {
        if (prefs == null) {
            prefs = Resources.Load<TelnorixPrefs>("TelnorixPrefs");
        }
        int used = 0;
        for (int g = 0; g < mySheet.groups.Count; g++) {
            Group group = mySheet.groups[g];
            if (group.collisionType == Group.CollisionType.NoCollide) {
                continue;
            }
            for (int l = 0; l < group.layers.Count; l++) {
                if (used == boxes.Count) {
                    GameObject child = new GameObject();
                    child.transform.SetParent(transform, false);
                    boxes.Add(child.AddComponent<BoxCollider2D>());
                    child.AddComponent<ColliderInfo>();
                }
                BoxCollider2D box = boxes[used++];
                box.name = group.myBoxType;
                box.gameObject.layer = prefs.Get(group.myBoxType).physicsLayer;
                box.isTrigger = group.collisionType == Group.CollisionType.Trigger;
                box.GetComponent<ColliderInfo>().Setup(mySheet, g, l, currentFrame, null, box);
                box.gameObject.SetActive(true);
            }
        }
        for (int i = used; i < boxes.Count; i++) {
            boxes[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets each box to the current frame: a Keyframe's own box, a CopyFrame's last Keyframe, and
    /// none for an Empty frame. Box pixels count from the top of the sprite.
    /// </summary>
    private void PlaceBoxes() {
        Sprite sprite = spriteRenderer.sprite;
        Vector3 spriteOffset = spriteRenderer.transform == transform ? Vector3.zero : spriteRenderer.transform.localPosition;
        foreach (BoxCollider2D box in boxes) {
            if (!box.gameObject.activeSelf) {
                continue;
            }
            ColliderInfo info = box.GetComponent<ColliderInfo>();
            Hitbox hitbox = FindKeyframe(mySheet.groups[info.GetGroup()].layers[info.GetLayer()], currentFrame);
            info.SetFrame(currentFrame, hitbox != null ? hitbox.properties : new List<BoxProperty>());
            box.enabled = hitbox != null && sprite != null;
            if (box.enabled) {
                Rect r = hitbox.box;
                box.size = new Vector2(r.width / sprite.pixelsPerUnit, r.height / sprite.pixelsPerUnit);
                box.offset = new Vector2(
                    spriteOffset.x + (r.x + r.width * 0.5f - sprite.pivot.x) / sprite.pixelsPerUnit,
                    spriteOffset.y + (sprite.rect.height - r.y - r.height * 0.5f - sprite.pivot.y) / sprite.pixelsPerUnit);
            }
        }
    }

    private Hitbox FindKeyframe(Layer layer, int frame) {
        for (int f = Mathf.Min(frame, layer.hitboxes.Count - 1); f >= 0; f--) {
            if (layer.hitboxes[f].type == Hitbox.FrameType.Empty) {
                return null;
            }
            if (layer.hitboxes[f].type == Hitbox.FrameType.Keyframe) {
                return layer.hitboxes[f];
            }
        }
        return null;
    }

    /// <summary>
    /// A box that has hit stays banned from hitting the same body again; each new play of the
    /// sheet frees it to hit once more.
    /// </summary>
    private void UnbanBoxes() {
        if (Engine.engine == null) {
            return;
        }
        foreach (BoxCollider2D box in boxes) {
            Engine.Unban(box);
        }
    }
}
