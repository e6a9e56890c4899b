// Stand-in for the engine's Input and KeyCode. The keyboard and the gamepad are driven through
// InputDriver, the stand-in's own class (not an engine API), by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		LeftWindows = 311, RightWindows = 312,
		Mouse0 = 323, Mouse1, Mouse2
	}

	/// <summary>What the keyboard, mouse and pad hold. Changes take effect at the start of the next frame.</summary>
	public static class InputDriver
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void Hold(KeyCode k) => keys.Add(k);
		public static void Release(KeyCode k) => keys.Remove(k);
		/// <summary>Holds a named pad button ("Jump", "Attack", "Roll", "Special", "LB", "RB", "Start", "Select").</summary>
		public static void HoldButton(string button) => buttons.Add(button);
		public static void ReleaseButton(string button) => buttons.Remove(button);
		/// <summary>Sets a pad axis ("Horizontal", "Vertical") between -1 and 1.</summary>
		public static void SetAxis(string axis, float value) => axes[axis] = value;
		public static void ReleaseAll() { keys.Clear(); buttons.Clear(); axes.Clear(); }
	}

	public static class Input
	{
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static HashSet<string> buttonsNow = new HashSet<string>(), buttonsBefore = new HashSet<string>();
		static Dictionary<string, float> axesNow = new Dictionary<string, float>();

		internal static void Reset()
		{
			InputDriver.ReleaseAll();
			now.Clear(); before.Clear(); buttonsNow.Clear(); buttonsBefore.Clear(); axesNow.Clear();
		}

		internal static void BeginFrame()
		{
			before = now; now = new HashSet<KeyCode>(InputDriver.keys);
			buttonsBefore = buttonsNow; buttonsNow = new HashSet<string>(InputDriver.buttons);
			axesNow = new Dictionary<string, float>(InputDriver.axes);
		}

		public static bool GetKey(KeyCode k) => now.Contains(k);
		public static bool GetKeyDown(KeyCode k) => now.Contains(k) && !before.Contains(k);
		public static bool GetKeyUp(KeyCode k) => !now.Contains(k) && before.Contains(k);
		public static bool GetButton(string b) => buttonsNow.Contains(b);
		public static bool GetButtonDown(string b) => buttonsNow.Contains(b) && !buttonsBefore.Contains(b);
		public static bool GetButtonUp(string b) => !buttonsNow.Contains(b) && buttonsBefore.Contains(b);
		public static float GetAxisRaw(string axis) => axesNow.TryGetValue(axis, out float v) ? (v > 0 ? 1 : v < 0 ? -1 : 0) : 0;
		public static float GetAxis(string axis) => axesNow.TryGetValue(axis, out float v) ? v : 0;
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
	}
}
