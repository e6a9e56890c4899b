// Stand-in for the engine's Time, Application, Debug, Screen, ScreenCapture, LayerMask and script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Time moves a fixed 1/60 s a frame; timeScale scales only scaled time; FixedUpdate steps 0.02 s.</summary>
	public static class Time
	{
		public const float FrameStep = 1f / 60f;
		static bool inFixedStep;
		static float frameTime, frameDelta, fixedTimeValue, fixedUnscaledTimeValue, levelLoadTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => inFixedStep ? fixedTimeValue : frameTime;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
		public static float fixedTime => fixedTimeValue;
		public static float fixedUnscaledTime => fixedUnscaledTimeValue;
		public static float timeSinceLevelLoad => time - levelLoadTime;
		/// <summary>
		/// This is the stepped clock, 1/60 s a frame, not a wall clock as in the engine, so it
		/// stands still within a frame however long the frame takes.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;

		internal static void Reset()
		{
			inFixedStep = false;
			frameTime = frameDelta = fixedTimeValue = fixedUnscaledTimeValue = levelLoadTime = 0;
			timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; unscaledTime = unscaledDeltaTime = 0;
		}
		internal static void BeginFrame()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			unscaledTime += FrameStep;
			frameDelta = FrameStep * timeScale;
			frameTime += frameDelta;
		}
		internal static void BeginFixedStep()
		{
			fixedTimeValue += fixedDeltaTime;
			fixedUnscaledTimeValue += fixedDeltaTime;
			inFixedStep = true;
		}
		internal static void EndFixedStep() => inFixedStep = false;
		internal static void LevelLoaded() => levelLoadTime = frameTime;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>The folder the host or a test sets; the working folder until then.</summary>
		public static string persistentDataPath = Directory.GetCurrentDirectory();
		/// <summary>
		/// Nothing stops here: the request is only recorded on Player, where the engine's Quit
		/// shuts the player down.
		/// </summary>
		public static void Quit() => Player.QuitRequested = true;
	}

	public static class Debug
	{
		/// <summary>Everything logged, for the host to print and tests to read.</summary>
		public static readonly List<string> Lines = new List<string>();
		public static Action<string> Output = Console.WriteLine;
		static void Write(string s) { Lines.Add(s); Output?.Invoke(s); }
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogException(Exception e) => Write("Exception: " + e);
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 360;
	}

	public static class ScreenCapture
	{
		/// <summary>Nothing is drawn, so the screenshot is a blank image of the screen's size, written as a PNG.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Texture2D blank = new Texture2D(Screen.width, Screen.height);
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), blank.EncodeToPNG());
		}
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>The layer's number from the physics settings file; -1 for a name it lacks.</summary>
		public static int NameToLayer(string name) => Physics2D.Settings.LayerOf(name);
		public static string LayerToName(int layer) => Physics2D.Settings.NameOf(layer);
		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
