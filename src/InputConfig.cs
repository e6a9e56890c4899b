/*
 * Keyboard bindings for each game button, kept in one static instance and saved as JSON in
 * inputConfig.dat under persistentDataPath. LoadConfig must run before config is read. It falls
 * back to the constructor's defaults and writes them out when the file is missing, when parsing
 * throws ArgumentException, or when parsing gives null. GetKeyCodeFromButton maps each InputButton
 * value to its matching key field.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Serializable so that JsonUtility can write and read the public KeyCode fields.
/// </summary>
[System.Serializable]
public class InputConfig {

    public enum InputButton {
        jump,
        attack,
        roll,
        special,
        rations,
        spells,
        menu,
        up,
        down,
        left,
        right
    }

    /// <summary>
    /// Stays null until LoadConfig runs; GetKeyCodeFromButton and SaveConfig both read it.
    /// </summary>
    public static InputConfig config;

    public KeyCode jumpKey;
    public KeyCode attackKey;
    public KeyCode rollKey;
    public KeyCode specialKey;
    public KeyCode rationsKey;
    public KeyCode spellsKey;
    public KeyCode menuKey;
    public KeyCode upKey;
    public KeyCode downKey;
    public KeyCode leftKey;
    public KeyCode rightKey;

    // Constructor for config
    public InputConfig() {
        jumpKey = KeyCode.Z;
        attackKey = KeyCode.X;
        rollKey = KeyCode.C;
        specialKey = KeyCode.S;
        rationsKey = KeyCode.D;
        spellsKey = KeyCode.A;
        menuKey = KeyCode.Return;
        upKey = KeyCode.UpArrow;
        downKey = KeyCode.DownArrow;
        leftKey = KeyCode.LeftArrow;
        rightKey = KeyCode.RightArrow;
    }

    public static void SaveConfig() {

        // Overwrites the whole file with the current config.
        File.WriteAllText(Application.persistentDataPath + "/inputConfig.dat", JsonUtility.ToJson(config));

    }

    public static void LoadConfig() {

        if (File.Exists(Application.persistentDataPath + "/inputConfig.dat")) {
            // Only ArgumentException is caught here, so other exceptions from reading the file
            // pass to the caller.
            try {
                config = JsonUtility.FromJson<InputConfig>(File.ReadAllText(Application.persistentDataPath + "/inputConfig.dat"));
            } catch (System.ArgumentException) {
                config = null;
            }

            // A null result is handled like a failed parse: defaults are created and saved over
            // the file.
            if (config == null) {
                config = new InputConfig();
                SaveConfig();
            }
        } else {
            config = new InputConfig();
            SaveConfig();
        }
    }

    public static KeyCode GetKeyCodeFromButton(InputButton b) {
        switch (b) {
            case InputButton.jump:
                return config.jumpKey;
            case InputButton.attack:
                return config.attackKey;
            case InputButton.roll:
                return config.rollKey;
            case InputButton.special:
                return config.specialKey;
            case InputButton.rations:
                return config.rationsKey;
            case InputButton.spells:
                return config.spellsKey;
            case InputButton.menu:
                return config.menuKey;
            case InputButton.up:
                return config.upKey;
            case InputButton.down:
                return config.downKey;
            case InputButton.left:
                return config.leftKey;
            case InputButton.right:
                return config.rightKey;
            default:
                // A value outside the eleven named buttons returns KeyCode.None.
                return KeyCode.None;
        }
    }
}
