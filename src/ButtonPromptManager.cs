/*
 * Maps input buttons and keyboard keys to the prompt sprites held in GameSystem's static arrays.
 * GetButtonSpriteDictionary covers eleven game buttons with buttonSpritesStatic indices 0 to 10.
 * GetKeyCodeDictionary covers 103 keys with keyCodeSpritesStatic indices 0 to 99, where three
 * pairs of keys share one sprite. Each dictionary method builds a new dictionary per call, while
 * GetKeyCodeSprite reads the key sprite array directly by index.
 */
using System.Collections.Generic;
using UnityEngine;


public static class ButtonPromptManager
{

    /// <summary>
    /// keyCode is used as an index into keyCodeSpritesStatic with the same numbering as the key
    /// table below, so 4 gives the sprite used for Return and KeypadEnter. An index outside the
    /// array throws IndexOutOfRangeException.
    /// </summary>
    public static Sprite GetKeyCodeSprite(int keyCode)
    {
        return GameSystem.keyCodeSpritesStatic[keyCode];
    }

    /// <summary>
    /// Builds a new dictionary on every call and reads the sprites at that moment, so a dictionary
    /// already returned does not see later changes to buttonSpritesStatic.
    /// </summary>
    public static Dictionary<InputConfig.InputButton, Sprite> GetButtonSpriteDictionary()
    {
        Dictionary<InputConfig.InputButton, Sprite> d = new Dictionary<InputConfig.InputButton, Sprite>();
        // Entries follow the sprite array order from jump at 0 to right at 10, so
        // buttonSpritesStatic needs at least 11 entries or building throws
        // IndexOutOfRangeException. Adding the same button twice throws ArgumentException.
        d.Add(InputConfig.InputButton.jump,     GameSystem.buttonSpritesStatic[0]);
        d.Add(InputConfig.InputButton.attack,   GameSystem.buttonSpritesStatic[1]);
        d.Add(InputConfig.InputButton.roll,     GameSystem.buttonSpritesStatic[2]);
        d.Add(InputConfig.InputButton.special,  GameSystem.buttonSpritesStatic[3]);
        d.Add(InputConfig.InputButton.rations,  GameSystem.buttonSpritesStatic[4]);
        d.Add(InputConfig.InputButton.spells,   GameSystem.buttonSpritesStatic[5]);
        d.Add(InputConfig.InputButton.menu,     GameSystem.buttonSpritesStatic[6]);
        d.Add(InputConfig.InputButton.up,       GameSystem.buttonSpritesStatic[7]);
        d.Add(InputConfig.InputButton.down,     GameSystem.buttonSpritesStatic[8]);
        d.Add(InputConfig.InputButton.left,     GameSystem.buttonSpritesStatic[9]);
        d.Add(InputConfig.InputButton.right,    GameSystem.buttonSpritesStatic[10]);
        return d;
    }

    /// <summary>
    /// Keys not listed, such as RightControl or F13, have no entry, so indexing the result with
    /// them throws KeyNotFoundException while TryGetValue returns false.
    /// </summary>
    public static Dictionary<KeyCode, Sprite> GetKeyCodeDictionary()
    {
        Dictionary<KeyCode, Sprite> d = new Dictionary<KeyCode, Sprite>();
        // KeyCode.None has its own sprite at index 0, so a lookup with None still finds a sprite.
        d.Add(KeyCode.None,             GameSystem.keyCodeSpritesStatic[0]);
        d.Add(KeyCode.Backspace,        GameSystem.keyCodeSpritesStatic[1]);
        d.Add(KeyCode.Tab,              GameSystem.keyCodeSpritesStatic[2]);
        d.Add(KeyCode.Clear,            GameSystem.keyCodeSpritesStatic[3]);
        d.Add(KeyCode.Return,           GameSystem.keyCodeSpritesStatic[4]);
        // Both enter keys share sprite 4. Each key may be added only once, since Dictionary.Add
        // throws ArgumentException on a repeated key, but one index may serve several keys.
        d.Add(KeyCode.KeypadEnter,      GameSystem.keyCodeSpritesStatic[4]);
        d.Add(KeyCode.LeftShift,        GameSystem.keyCodeSpritesStatic[5]);
        d.Add(KeyCode.RightShift,       GameSystem.keyCodeSpritesStatic[5]);
        // Only the left control key is listed; the shift pair and the alt pair share sprites 5 and
        // 7.
        d.Add(KeyCode.LeftControl,      GameSystem.keyCodeSpritesStatic[6]);
        d.Add(KeyCode.LeftAlt,          GameSystem.keyCodeSpritesStatic[7]);
        d.Add(KeyCode.RightAlt,         GameSystem.keyCodeSpritesStatic[7]);
        // Pause, CapsLock, Escape and Space take 8 to 11; PageUp, PageDown, End and Home take 12
        // to 15, and the arrows take 16 to 19.
        d.Add(KeyCode.Pause,            GameSystem.keyCodeSpritesStatic[8]);
        d.Add(KeyCode.CapsLock,         GameSystem.keyCodeSpritesStatic[9]);
        d.Add(KeyCode.Escape,           GameSystem.keyCodeSpritesStatic[10]);
        d.Add(KeyCode.Space,            GameSystem.keyCodeSpritesStatic[11]);
        d.Add(KeyCode.PageUp,           GameSystem.keyCodeSpritesStatic[12]);
        d.Add(KeyCode.PageDown,         GameSystem.keyCodeSpritesStatic[13]);
        d.Add(KeyCode.End,              GameSystem.keyCodeSpritesStatic[14]);
        d.Add(KeyCode.Home,             GameSystem.keyCodeSpritesStatic[15]);
        d.Add(KeyCode.LeftArrow,        GameSystem.keyCodeSpritesStatic[16]);
        d.Add(KeyCode.UpArrow,          GameSystem.keyCodeSpritesStatic[17]);
        d.Add(KeyCode.RightArrow,       GameSystem.keyCodeSpritesStatic[18]);
        d.Add(KeyCode.DownArrow,        GameSystem.keyCodeSpritesStatic[19]);
        // Insert and Delete are 20 and 21, placed after the arrows rather than beside PageUp and
        // Home.
        d.Add(KeyCode.Insert,           GameSystem.keyCodeSpritesStatic[20]);
        d.Add(KeyCode.Delete,           GameSystem.keyCodeSpritesStatic[21]);
        // Number-row digits are contiguous: Alpha n uses index 22 + n, so Alpha7 is 29.
        d.Add(KeyCode.Alpha0,           GameSystem.keyCodeSpritesStatic[22]);
        d.Add(KeyCode.Alpha1,           GameSystem.keyCodeSpritesStatic[23]);
        d.Add(KeyCode.Alpha2,           GameSystem.keyCodeSpritesStatic[24]);
        d.Add(KeyCode.Alpha3,           GameSystem.keyCodeSpritesStatic[25]);
        d.Add(KeyCode.Alpha4,           GameSystem.keyCodeSpritesStatic[26]);
        d.Add(KeyCode.Alpha5,           GameSystem.keyCodeSpritesStatic[27]);
        d.Add(KeyCode.Alpha6,           GameSystem.keyCodeSpritesStatic[28]);
        d.Add(KeyCode.Alpha7,           GameSystem.keyCodeSpritesStatic[29]);
        d.Add(KeyCode.Alpha8,           GameSystem.keyCodeSpritesStatic[30]);
        d.Add(KeyCode.Alpha9,           GameSystem.keyCodeSpritesStatic[31]);
        // Letters start at 32: a letter's index is 32 plus its position from A counting A as 0, so
        // M, at position 12, is 44 and Z is 57.
        d.Add(KeyCode.A,                GameSystem.keyCodeSpritesStatic[32]);
        d.Add(KeyCode.B,                GameSystem.keyCodeSpritesStatic[33]);
        d.Add(KeyCode.C,                GameSystem.keyCodeSpritesStatic[34]);
        d.Add(KeyCode.D,                GameSystem.keyCodeSpritesStatic[35]);
        d.Add(KeyCode.E,                GameSystem.keyCodeSpritesStatic[36]);
        d.Add(KeyCode.F,                GameSystem.keyCodeSpritesStatic[37]);
        d.Add(KeyCode.G,                GameSystem.keyCodeSpritesStatic[38]);
        d.Add(KeyCode.H,                GameSystem.keyCodeSpritesStatic[39]);
        d.Add(KeyCode.I,                GameSystem.keyCodeSpritesStatic[40]);
        d.Add(KeyCode.J,                GameSystem.keyCodeSpritesStatic[41]);
        d.Add(KeyCode.K,                GameSystem.keyCodeSpritesStatic[42]);
        d.Add(KeyCode.L,                GameSystem.keyCodeSpritesStatic[43]);
        d.Add(KeyCode.M,                GameSystem.keyCodeSpritesStatic[44]);
        d.Add(KeyCode.N,                GameSystem.keyCodeSpritesStatic[45]);
        d.Add(KeyCode.O,                GameSystem.keyCodeSpritesStatic[46]);
        d.Add(KeyCode.P,                GameSystem.keyCodeSpritesStatic[47]);
        d.Add(KeyCode.Q,                GameSystem.keyCodeSpritesStatic[48]);
        d.Add(KeyCode.R,                GameSystem.keyCodeSpritesStatic[49]);
        d.Add(KeyCode.S,                GameSystem.keyCodeSpritesStatic[50]);
        d.Add(KeyCode.T,                GameSystem.keyCodeSpritesStatic[51]);
        d.Add(KeyCode.U,                GameSystem.keyCodeSpritesStatic[52]);
        d.Add(KeyCode.V,                GameSystem.keyCodeSpritesStatic[53]);
        d.Add(KeyCode.W,                GameSystem.keyCodeSpritesStatic[54]);
        d.Add(KeyCode.X,                GameSystem.keyCodeSpritesStatic[55]);
        d.Add(KeyCode.Y,                GameSystem.keyCodeSpritesStatic[56]);
        d.Add(KeyCode.Z,                GameSystem.keyCodeSpritesStatic[57]);
        // Unlike shift and alt, the two Windows keys have separate sprites, 58 and 59.
        d.Add(KeyCode.LeftWindows,      GameSystem.keyCodeSpritesStatic[58]);
        d.Add(KeyCode.RightWindows,     GameSystem.keyCodeSpritesStatic[59]);
        // Keypad digits follow the same pattern from 60: Keypad n uses 60 + n.
        d.Add(KeyCode.Keypad0,          GameSystem.keyCodeSpritesStatic[60]);
        d.Add(KeyCode.Keypad1,          GameSystem.keyCodeSpritesStatic[61]);
        d.Add(KeyCode.Keypad2,          GameSystem.keyCodeSpritesStatic[62]);
        d.Add(KeyCode.Keypad3,          GameSystem.keyCodeSpritesStatic[63]);
        d.Add(KeyCode.Keypad4,          GameSystem.keyCodeSpritesStatic[64]);
        d.Add(KeyCode.Keypad5,          GameSystem.keyCodeSpritesStatic[65]);
        d.Add(KeyCode.Keypad6,          GameSystem.keyCodeSpritesStatic[66]);
        d.Add(KeyCode.Keypad7,          GameSystem.keyCodeSpritesStatic[67]);
        d.Add(KeyCode.Keypad8,          GameSystem.keyCodeSpritesStatic[68]);
        d.Add(KeyCode.Keypad9,          GameSystem.keyCodeSpritesStatic[69]);
        // Keypad operators take 70 to 74 in the order multiply, plus, minus, period, divide.
        d.Add(KeyCode.KeypadMultiply,   GameSystem.keyCodeSpritesStatic[70]);
        d.Add(KeyCode.KeypadPlus,       GameSystem.keyCodeSpritesStatic[71]);
        d.Add(KeyCode.KeypadMinus,      GameSystem.keyCodeSpritesStatic[72]);
        d.Add(KeyCode.KeypadPeriod,     GameSystem.keyCodeSpritesStatic[73]);
        d.Add(KeyCode.KeypadDivide,     GameSystem.keyCodeSpritesStatic[74]);
        // Function keys use 74 + n, so F1 is 75, F5 is 79 and F12 is 86.
        d.Add(KeyCode.F1,               GameSystem.keyCodeSpritesStatic[75]);
        d.Add(KeyCode.F2,               GameSystem.keyCodeSpritesStatic[76]);
        d.Add(KeyCode.F3,               GameSystem.keyCodeSpritesStatic[77]);
        d.Add(KeyCode.F4,               GameSystem.keyCodeSpritesStatic[78]);
        d.Add(KeyCode.F5,               GameSystem.keyCodeSpritesStatic[79]);
        d.Add(KeyCode.F6,               GameSystem.keyCodeSpritesStatic[80]);
        d.Add(KeyCode.F7,               GameSystem.keyCodeSpritesStatic[81]);
        d.Add(KeyCode.F8,               GameSystem.keyCodeSpritesStatic[82]);
        d.Add(KeyCode.F9,               GameSystem.keyCodeSpritesStatic[83]);
        d.Add(KeyCode.F10,              GameSystem.keyCodeSpritesStatic[84]);
        d.Add(KeyCode.F11,              GameSystem.keyCodeSpritesStatic[85]);
        d.Add(KeyCode.F12,              GameSystem.keyCodeSpritesStatic[86]);
        // The two lock keys take 87 and 88; punctuation fills 89 to 99.
        d.Add(KeyCode.Numlock,          GameSystem.keyCodeSpritesStatic[87]);
        d.Add(KeyCode.ScrollLock,       GameSystem.keyCodeSpritesStatic[88]);
        d.Add(KeyCode.Semicolon,        GameSystem.keyCodeSpritesStatic[89]);
        d.Add(KeyCode.Equals,           GameSystem.keyCodeSpritesStatic[90]);
        d.Add(KeyCode.Comma,            GameSystem.keyCodeSpritesStatic[91]);
        d.Add(KeyCode.Minus,            GameSystem.keyCodeSpritesStatic[92]);
        d.Add(KeyCode.Period,           GameSystem.keyCodeSpritesStatic[93]);
        d.Add(KeyCode.Slash,            GameSystem.keyCodeSpritesStatic[94]);
        d.Add(KeyCode.BackQuote,        GameSystem.keyCodeSpritesStatic[95]);
        d.Add(KeyCode.LeftBracket,      GameSystem.keyCodeSpritesStatic[96]);
        d.Add(KeyCode.Backslash,        GameSystem.keyCodeSpritesStatic[97]);
        d.Add(KeyCode.RightBracket,     GameSystem.keyCodeSpritesStatic[98]);
        // Quote uses the highest index, 99, so keyCodeSpritesStatic needs at least 100 sprites or
        // building throws IndexOutOfRangeException before any dictionary is returned.
        d.Add(KeyCode.Quote,            GameSystem.keyCodeSpritesStatic[99]);
        return d;
    }
}
