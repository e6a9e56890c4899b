/*
 * Drives the game from a console. Main points the save folder at a path, loads the title scene,
 * runs two frames and prints the first screen. It then reads typed lines until input ends or a
 * quit is requested. Each line is echoed and handed to Run, which turns it into key, pad, axis or
 * mouse input held over a number of frames. After each line Main prints either Run's message or
 * Screen's text report of the scene. The shownLogLines counter carries over between Screen calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine player's part: loads the title scene, runs the frame loop, takes typed lines as
/// keyboard and pad input and prints what the screen would show after each line.
/// </summary>
public static class Program {

    /// <summary>
    /// Index in Debug.Lines of the first log line not yet printed. Screen moves it to the end, so
    /// each look shows only what was logged since the previous one.
    /// </summary>
    static int shownLogLines;

    public static void Main(string[] args) {
        int data = Array.IndexOf(args, "--data");
        // The argument after "--data" is the save folder. Without that flag, a "save" folder under
        // the current directory is used.
        Application.persistentDataPath = data >= 0 ? args[data + 1] : Path.Combine(Environment.CurrentDirectory, "save");
        // CreateDirectory does nothing when the folder already exists, so saves from earlier runs
        // are kept.
        Directory.CreateDirectory(Application.persistentDataPath);
        Debug.Output = null;
        Player.CatchExceptions = true;
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Title);
        Player.Frames(2);
        Console.WriteLine(Screen());

        // QuitRequested is checked before each read, so no further line is read once a quit has
        // been requested. End of input (a null line) also ends the loop.
        for (string line; !Player.QuitRequested && (line = Console.ReadLine()) != null;) {
            // Blank lines and lines starting with "#" (after leading spaces) are skipped with no
            // echo and no frames, so input scripts can carry comments.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            string error = Run(line);
            // Null from Run means the line was understood, and the screen is printed. "quit"
            // returns an empty string, so an empty line is printed in place of the screen.
            Console.WriteLine(error ?? Screen());
        }
        Console.WriteLine("Quit.");
    }

    /// <summary>
    /// Runs one typed line; returns a message when the line can't be understood.
    /// </summary>
    public static string Run(string line) {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0].ToLowerInvariant();
        int frames = 1;
        // A trailing integer is the frame count: for "Z+Right 10", frames is 10. TryParse sets
        // frames to 0 when it fails, so the default is restored to 1 for lines such as "hold Z".
        if (words.Length > 1 && !int.TryParse(words[words.Length - 1], out frames)) {
            frames = 1;
        }
        switch (verb) {
            case "quit":
                Application.Quit();
                return "";
            case "wait":
                Player.Frames(frames);
                return null;
            case "hold":
            case "release":
                // Unlike a plain key line, hold and release change input that stays in place
                // across later lines. One frame runs so the change shows on the next screen.
                foreach (KeyCode k in Keys(words[1])) {
                    if (verb == "hold") {
                        InputDriver.Hold(k);
                    } else {
                        InputDriver.Release(k);
                    }
                }
                Player.Frame();
                return null;
            case "pad":
                // Pad buttons joined by "+" are pressed together and let go together.
                string[] buttons = words[1].Split('+');
                HoldFor(frames, () => Array.ForEach(buttons, InputDriver.HoldButton), () => Array.ForEach(buttons, InputDriver.ReleaseButton));
                return null;
            case "axis":
                // The axis value stays set after this line. Only one frame runs.
                InputDriver.SetAxis(words[1], float.Parse(words[2]));
                Player.Frame();
                return null;
            case "click":
                HoldFor(frames, () => InputDriver.Hold(KeyCode.Mouse1), () => InputDriver.Release(KeyCode.Mouse1));
                return null;
        }
        // Any other first word is read as a key list. "Z 3" holds Z for three frames, releases it
        // and runs a fourth frame.
        List<KeyCode> keys = Keys(words[0]);
        if (keys == null) {
            // Shown in place of the screen, so an unknown word runs no frames.
            return "Unknown input '" + words[0] + "'. Type a key (Z, X, C, S, D, A, Return, Left, Right, Up, Down, Equals, or any key name; several joined by +) and a number of frames, or hold/release <keys>, pad <button> [frames], axis <Horizontal|Vertical> <value>, click, wait <frames>, quit.";
        }
        HoldFor(frames, () => keys.ForEach(InputDriver.Hold), () => keys.ForEach(InputDriver.Release));
        return null;
    }

    /// <summary>
    /// Holds for the frames given, lets go, and runs one more frame to show the release.
    /// </summary>
    static void HoldFor(int frames, Action hold, Action release) {
        // Frames run = frames + 1. The extra frame after release lets the printed screen show the
        // release.
        hold();
        Player.Frames(frames);
        release();
        Player.Frame();
    }

    static List<KeyCode> Keys(string text) {
        List<KeyCode> keys = new List<KeyCode>();
        foreach (string name in text.Split('+')) {
            // Short names map to KeyCode names, and every other name is passed through unchanged.
            // The parse ignores case, so "z" and "return" are accepted.
            string n = name.ToLowerInvariant() switch {
                "left" => "LeftArrow", "right" => "RightArrow", "up" => "UpArrow", "down" => "DownArrow",
                "enter" => "Return", "=" => "Equals", _ => name
            };
            // Enum.TryParse also accepts numeric strings, so a name that is a number is refused
            // here. A digit key has to be given by its KeyCode name. One unknown name makes the
            // whole list null.
            if (!Enum.TryParse(n, true, out KeyCode k) || int.TryParse(n, out _)) {
                return null;
            }
            keys.Add(k);
        }
        return keys;
    }

    /// <summary>
    /// What the screen would show: the scene, the texts and labels on it, the focused menu entry,
    /// Armin and the HUD, the camera, and what the game logged since the last look.
    /// </summary>
    public static string Screen() {
        List<string> lines = new List<string>();
        // The frame count comes from Time.frameCount, and a time scale of 0 is reported as paused.
        lines.Add("Scene " + SceneManager.GetActiveScene().name + ", frame " + Time.frameCount + (Time.timeScale == 0 ? " (paused)" : ""));
        // Only texts that are visible (alpha above 0) and not blank after trimming are listed,
        // joined with " | ".
        string texts = string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.color.a > 0).Select(t => t.text.Trim()).Where(t => t.Length > 0));
        if (texts.Length > 0) {
            lines.Add("Texts: " + texts);
        }
        // BuildDialogue places the bookmarks at local y -0.2, so only bookmarks raised above 0 are
        // reported as showing a portrait.
        foreach (Bookmark b in UnityEngine.Object.FindObjectsOfType<Bookmark>().Where(b => b.transform.localPosition.y > 0)) {
            lines.Add("Portrait on " + b.name + ": " + b.GetComponentInChildren<SpriteRenderer>().sprite?.name);
        }
        if (GUI.Labels.Count > 0) {
            lines.Add("Labels: " + string.Join(" | ", GUI.Labels));
        }
        // With no active engine menu, the title menu's controller is used. This is what the title
        // scene offers.
        MenuController menu = Engine.activeMenu != null ? Engine.activeMenu : UnityEngine.Object.FindObjectOfType<TitleMenu>()?.GetComponent<MenuController>();
        if (menu != null && menu.focus != null) {
            lines.Add("Menu " + menu.name + ", focus: " + menu.focus.name);
        }
        if (Engine.quickMenu != null && Engine.quickMenu.IsOpen()) {
            lines.Add("Quick menu open: " + Engine.quickMenu.label.text);
        }
        // The rest of this block reports gameplay state and appears only when an object named
        // Armin exists. On the title scene only texts, menus, prompts, map parts, counters and log
        // lines appear.
        GameObject armin = GameObject.Find("Armin");
        if (armin != null) {
            Life life = armin.GetComponent<Life>();
            Vector3 p = armin.transform.position;
            lines.Add(string.Format("Armin at ({0:F2}, {1:F2}) facing {2}, health {3}/{4}, energy {5:F1}/{6:F1}, money {7}",
                p.x, p.y, armin.transform.localScale.x > 0 ? "right" : "left", life.health, life.maxHealth, life.energy, life.maxEnergy, GameSystem.data.money));
            HUD hud = UnityEngine.Object.FindObjectOfType<HUD>();
            if (hud != null) {
                // The bars are reported as the x scales of their value and frame objects.
                lines.Add(string.Format("HUD health bar {0:F0}/{1:F0}, energy bar {2:F0}/{3:F0}",
                    hud.health_value_object.transform.localScale.x, hud.health_bar_object.transform.localScale.x,
                    hud.energy_value_object.transform.localScale.x, hud.energy_bar_object.transform.localScale.x));
            }
            UIMoneyScript money = UnityEngine.Object.FindObjectOfType<UIMoneyScript>();
            // The result is the names of the visible digit sprites, excluding the one named
            // "Blank", read in digitObjects order. Sprites named 1, 2 and 0 read "120".
            string digits = money == null ? "" : string.Concat(money.digitObjects.Select(d => d.GetComponent<SpriteRenderer>()).Where(r => r.color.a > 0 && r.sprite.name != "Blank").Select(r => r.sprite.name));
            if (digits.Length > 0) {
                lines.Add("Money digits show " + digits);
            }
            // Only quest flags whose value is true are listed, by title.
            string flags = string.Join(", ", GameSystem.data.questFlagLog.Where(f => f.Value).Select(f => f.Key.title));
            if (flags.Length > 0) {
                lines.Add("Quest flags set: " + flags);
            }
            // Every Life except Armin's is listed. The bar scale is added only while its renderer
            // is enabled.
            foreach (Life e in UnityEngine.Object.FindObjectsOfType<Life>().Where(l => l.gameObject != armin)) {
                Vector3 ep = e.transform.position;
                SpriteRenderer bar = e.GetComponentInChildren<EnemyHealthBar>()?.GetComponent<SpriteRenderer>();
                lines.Add(string.Format("{0} at ({1:F2}, {2:F2}), {3}, health {4}/{5}{6}", e.name, ep.x, ep.y,
                    e.GetComponent<TelnorixAnimator>()?.mySheet?.name, e.health, e.maxHealth,
                    bar != null && bar.enabled ? string.Format(", health bar {0:F2} shown", bar.transform.localScale.x) : ""));
            }
            BossHealth boss = UnityEngine.Object.FindObjectOfType<BossHealth>();
            if (boss != null) {
                lines.Add(string.Format("Boss health bar {0:F1}/{1:F1}", boss.health_value_object.transform.localScale.x, boss.health_bar_object.transform.localScale.x));
            }
            int particles = UnityEngine.Object.FindObjectsOfType<EnergyParticle>().Length, coins = UnityEngine.Object.FindObjectsOfType<Coin>().Length;
            if (particles + coins > 0) {
                lines.Add(particles + " energy particles, " + coins + " coins flying or lying");
            }
            Vector3 c = Camera.main.transform.position;
            lines.Add(string.Format("Camera at ({0:F2}, {1:F2}), z {2:F2}", c.x, c.y, c.z));
            // BuildGameplay creates the Music object together with Armin, so Find is expected to
            // return it here.
            AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
            if (music.clip != null) {
                lines.Add("Music " + music.clip.name + (music.isPlaying ? " playing" : " stopped"));
            }
            // The props, the living scene, and the boss fight's quill and dust: the frame shown times a parry.
            Type[] props = { typeof(Scarecrow), typeof(OutsideArrow), typeof(GoatPlatform), typeof(Citizen), typeof(Doggo), typeof(OutsideDoggo), typeof(PerchCrow),
                typeof(Torch), typeof(Breadman), typeof(FloatingBook), typeof(HarrietteQuill), typeof(DustCloud), typeof(DustFall) };
            // FindObjectsOfType runs once per type, so lines appear grouped in the order of the
            // props array.
            foreach (MonoBehaviour s in props.SelectMany(UnityEngine.Object.FindObjectsOfType).Cast<MonoBehaviour>()) {
                TelnorixAnimator animator = s.GetComponent<TelnorixAnimator>();
                lines.Add(string.Format("{0} at ({1:F2}, {2:F2}) showing {3}, frame {4}", s.name, s.transform.position.x, s.transform.position.y, animator.GetSheet()?.name, animator.GetCurrentFrame()));
            }
            // The dust the effect pool plays, and how it is flipped.
            foreach (AnimationEffect e in UnityEngine.Object.FindObjectsOfType<AnimationEffect>()) {
                TelnorixAnimator animator = e.GetComponent<TelnorixAnimator>();
                SpriteRenderer r = animator.GetSpriteRenderer();
                lines.Add(string.Format("Effect at ({0:F2}, {1:F2}) showing {2}{3}{4}", e.transform.position.x, e.transform.position.y, animator.GetSheet()?.name,
                    r.flipX ? ", flipped left to right" : "", r.flipY ? ", flipped upside down" : ""));
            }
            foreach (Bookcase b in UnityEngine.Object.FindObjectsOfType<Bookcase>()) {
                // Also reports whether the bookcase's ledges object is active, which makes its
                // shelves climbable.
                lines.Add(b.name + " " + b.myState + (b.ledges.activeSelf ? ", its shelves can be climbed" : ""));
            }
            foreach (HarrietteHealth h in UnityEngine.Object.FindObjectsOfType<HarrietteHealth>()) {
                lines.Add("Harriette's health books: " + string.Join(", ", h.books.Select(book => book.GetSheet()?.name)));
            }
        }
        foreach (ButtonPrompt p in UnityEngine.Object.FindObjectsOfType<ButtonPrompt>()) {
            lines.Add("Button prompt " + p.button + ": sprite " + p.buttonSprite.sprite?.name + (p.backgroundSprite.enabled ? " on its key cap" : ", no key cap"));
        }
        // The prompts drawn as a bare sprite over a chest or someone to talk to.
        foreach (SpriteRenderer r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == "ButtonPrompt" && r.GetComponent<ButtonPrompt>() == null)) {
            lines.Add("Button prompt over " + r.transform.parent.name + ": sprite " + r.sprite?.name);
        }
        // The map's animated tiles and layers, the cubes of the recorder's sample, the frame counters.
        foreach (TileAnimator t in UnityEngine.Object.FindObjectsOfType<TileAnimator>()) {
            lines.Add(string.Format("Animated tile {0}: {1} (start {2}, duration {3}, loop {4})", t.name, t.GetComponent<MeshRenderer>().enabled ? "shown" : "hidden", t.StartTime, t.Duration, t.TotalAnimationTime));
        }
        foreach (TileLayer layer in UnityEngine.Object.FindObjectsOfType<TileLayer>()) {
            // Opacity is the alpha of the material colour on the layer's first child MeshRenderer.
            lines.Add(string.Format("Map layer {0}: opacity {1:F2}", layer.name, layer.GetComponentInChildren<MeshRenderer>().material.color.a));
        }
        if (UnityEngine.Object.FindObjectOfType<CubeSpawner>() != null) {
            // While a CubeSpawner is present, every 3D Rigidbody in the scene is counted as a
            // cube.
            lines.Add(UnityEngine.Object.FindObjectsOfType<Rigidbody>().Length + " cubes falling");
        }
        foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator>()) {
            foreach (FrameCounter f in a.GetBehaviours<FrameCounter>()) {
                // Uses the first clip playing on layer 0 of the animator that carries the counter.
                AnimationClip clip = a.GetCurrentAnimatorClipInfo(0)[0].clip;
                lines.Add(string.Format("Frame counter on {0}: frame {1}, cycles {2} (clip {3} s at {4} fps)", a.name, f.GetCurrentFrame(), f.GetCycles(), clip.length, clip.frameRate));
            }
        }
        // Prints each new log line and leaves shownLogLines at the current count for the next
        // call.
        for (; shownLogLines < Debug.Lines.Count; shownLogLines++) {
            lines.Add("Log: " + Debug.Lines[shownLogLines]);
        }
        return string.Join(Environment.NewLine, lines);
    }
}
