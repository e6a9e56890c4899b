// Stand-in for the engine's scene manager, UnityEvent, UI text, PlayableDirector, the EventSystems
// namespace and the Animator. Scenes come from the builders registered with Player. PlayableDirector.signals
// is the stand-in's own: the timeline a director plays, set by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string sceneName;
		internal Scene(string name) { sceneName = name; }
		public string name => sceneName;
		public bool IsValid() => sceneName != null;
	}

	public static class SceneManager
	{
		static string active = "";
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void Reset() { active = ""; sceneLoaded = null; }
		internal static void SetActive(string name) => active = name;
		internal static void RaiseLoaded(string name) => Player.Guard(() => sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single));
		public static Scene GetActiveScene() => new Scene(active);
		/// <summary>Loads at the end of the frame: the scene's objects replace all but those kept by DontDestroyOnLoad.</summary>
		public static void LoadScene(string name) => Player.RequestScene(name);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 a, T1 b);

	[Serializable]
	public class UnityEvent
	{
		internal readonly List<UnityAction> persistent = new List<UnityAction>();
		readonly List<UnityAction> runtime = new List<UnityAction>();
		public void AddListener(UnityAction call) => runtime.Add(call);
		public void RemoveListener(UnityAction call) => runtime.Remove(call);
		/// <summary>Counts only the listeners wired as a scene wires them, not those added by AddListener.</summary>
		public int GetPersistentEventCount() => persistent.Count;
		public void Invoke()
		{
			foreach (UnityAction a in persistent.Concat(runtime).ToList()) a();
		}
	}
}

namespace UnityEditor.Events
{
	/// <summary>Wires a listener into an event as a scene file holds it (the editor's call for it).</summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent e, UnityEngine.Events.UnityAction call) => e.persistent.Add(call);
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		string value = "";
		/// <summary>Null is kept as an empty string, as the engine's Text does.</summary>
		public string text { get => value; set => this.value = value ?? ""; }
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1;
		public TextAnchor alignment;
		public TextGenerator cachedTextGenerator => new TextGenerator(text);
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	/// <summary>Lines as the text holds them: nothing is laid out, so only line breaks make lines.</summary>
	public class TextGenerator
	{
		readonly string text;
		internal TextGenerator(string text) { this.text = text ?? ""; }
		public int lineCount => text.Split('\n').Length;
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public static void ForceUpdateCanvases() { }
	}
}

namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	/// <summary>Plays its timeline on scaled time: each signal's call once the director's time reaches it, Playing until the last.</summary>
	public class PlayableDirector : Behaviour
	{
		/// <summary>Stand-in only, not an engine API: the timeline, as its signals in time order, each the time it
		/// fires and the call it makes, where the engine reads them from the director's playable asset and the
		/// objects bound to its tracks. The host sets them as scene data.</summary>
		public readonly List<(double time, UnityAction call)> signals = new List<(double, UnityAction)>();
		int next;
		public double time;
		public PlayState state { get; private set; }
		public double duration => signals.Count == 0 ? 0 : signals[signals.Count - 1].time;
		/// <summary>From the start; a director already playing goes on.</summary>
		public void Play()
		{
			if (state == PlayState.Playing) return;
			time = 0;
			next = 0;
			state = PlayState.Playing;
		}
		public void Stop()
		{
			state = PlayState.Paused;
			time = 0;
		}
		/// <summary>The director's update, once a frame after Update and the coroutines.</summary>
		internal void Tick()
		{
			if (state != PlayState.Playing) return;
			time += Time.deltaTime;
			while (next < signals.Count && signals[next].time <= time) signals[next++].call();
			if (time >= duration) Stop();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}
