// Stand-in for the engine's player loop. This class is the stand-in's own, not an engine API: the host
// and the tests register scene builders, build objects and run frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float resumeAt;
		internal int frame;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Player
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static Action<string> otherScenes;
		static int building;
		internal static bool Building => building > 0;
		static string pendingScene;

		/// <summary>While set, new GameObjects are assets (prefabs): out of the scene, never woken, only cloned.</summary>
		public static bool MakingAssets { get; private set; }
		/// <summary>The host sets this so a script's exception is logged and the frame goes on, as the engine does; tests leave it off so it fails them.</summary>
		public static bool CatchExceptions { get; set; }
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>The builder that makes the named scene's objects when SceneManager loads it.</summary>
		public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

		/// <summary>The builder for every scene name that has none of its own.</summary>
		public static void RegisterOtherScenes(Action<string> build) => otherScenes = build;

		/// <summary>Makes a prefab: objects created inside are assets and are only ever cloned by Instantiate.</summary>
		public static GameObject Asset(Func<GameObject> make)
		{
			bool was = MakingAssets;
			MakingAssets = true;
			try { return make(); }
			finally { MakingAssets = was; }
		}

		/// <summary>Builds objects as a scene file would hold them: Awake and OnEnable run only once all of them exist.</summary>
		public static void Build(Action build)
		{
			int first = objects.Count;
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) Wake(objects.Skip(first).ToList());
		}

		/// <summary>Forgets every object, timer, input and scene: a fresh start for the next test. The
		/// objects count as destroyed, so the scripts' statics that still hold them compare equal to null.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear(); sceneBuilders.Clear(); otherScenes = null;
			pendingScene = null; building = 0; MakingAssets = false; QuitRequested = false;
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics2D.Reset();
			Random.InitState(1);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>One frame: Start, the fixed steps with physics, Update, coroutines, animators, directors, LateUpdate, OnGUI, destroys, then a pending scene load.</summary>
		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			StartPending();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
			{
				Time.BeginFixedStep();
				Each("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Physics.Step(Time.fixedDeltaTime);
				Time.EndFixedStep();
			}
			StartPending();
			Each("Update");
			RunCoroutines();
			foreach (Animator a in ActiveObjectsOfType(typeof(Animator))) Guard(a.Tick);
			foreach (Playables.PlayableDirector d in ActiveObjectsOfType(typeof(Playables.PlayableDirector))) Guard(d.Tick);
			Each("LateUpdate");
			GUI.Reset();
			Each("OnGUI");
			FlushDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		internal static void RequestScene(string name) => pendingScene = name;

		internal static void LoadScene(string name)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.persistent && !g.isAsset).ToList()) DestroyNow(g);
			SceneManager.SetActive(name);
			Time.LevelLoaded();
			if (!sceneBuilders.TryGetValue(name, out Action build) && otherScenes != null) build = () => otherScenes(name);
			if (build == null)
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered with the player.");
			Build(build);
			SceneManager.RaiseLoaded(name);
		}

		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToList();

		internal static IEnumerable<Object> ActiveObjectsOfType(Type t) =>
			SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => !c.destroyed && t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).Cast<Object>().ToList();

		internal static void Register(GameObject g) => objects.Add(g);

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c.gameObject.isAsset || building > 0 || !c.gameObject.awakened) return;
			if (c.gameObject.activeInHierarchy && c is MonoBehaviour m) Awaken(m);
		}

		static void Wake(List<GameObject> created)
		{
			foreach (GameObject g in created) g.awakened = true;
			foreach (GameObject g in created)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Awaken(m);
		}

		/// <summary>Objects made outside a Build wake as soon as they are created, as Instantiate and AddComponent do.</summary>
		static void Awaken(MonoBehaviour m)
		{
			if (m.destroyed || !m.gameObject.activeInHierarchy) return;
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
		}

		/// <summary>SetActive or SetParent changed whether g is active in the hierarchy: OnEnable or OnDisable down its active subtree.</summary>
		internal static void ActivationChanged(GameObject g, bool wasActive)
		{
			if (g.isAsset || building > 0) return;
			bool now = g.activeInHierarchy;
			if (now != wasActive) Propagate(g, now);
		}

		static void Propagate(GameObject g, bool now)
		{
			g.awakened = true;
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (now) Awaken(m);
				else
				{
					if (m.enabled && m.awoken) Call(m, "OnDisable");
					StopCoroutines(m);
				}
			}
			foreach (Transform child in g.transform.children.ToList())
				if (child.gameObject.activeSelf) Propagate(child.gameObject, now);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour m) || b.gameObject.isAsset || building > 0 || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Awaken(m);
			else if (m.awoken) Call(m, "OnDisable");
		}

		static void StartPending()
		{
			foreach (MonoBehaviour m in behaviours.ToList())
				if (!m.started && Live(m) && !DestroyPending(m))
				{
					m.started = true;
					Call(m, "Start");
				}
		}

		/// <summary>Destroyed before its first frame, as by a Destroy in Awake: the engine calls no Start on it.</summary>
		static bool DestroyPending(MonoBehaviour m) =>
			destroys.Any(d => d.at <= Time.time && (d.target == m || d.target is GameObject g && Under(m.transform, g)));

		static bool Under(Transform t, GameObject g) => t != null && (t.gameObject == g || Under(t.parent, g));

		static bool Live(MonoBehaviour m) => !m.destroyed && m.awoken && m.enabled && !m.gameObject.isAsset && m.gameObject.activeInHierarchy;

		static void Each(string message)
		{
			foreach (MonoBehaviour m in behaviours.ToList())
				if (m.started && Live(m)) Call(m, message);
		}

		internal static void Call(MonoBehaviour m, string message)
		{
			MethodInfo method = Messages.Find(m.GetType(), message, 0);
			if (method == null) return;
			Guard(() =>
			{
				object result = Messages.Invoke(method, m, null);
				if (result is IEnumerator routine) StartCoroutine(m, routine);
			});
		}

		/// <summary>Runs a piece of script code; with CatchExceptions its exception is logged instead of thrown.</summary>
		public static void Guard(Action action)
		{
			if (!CatchExceptions) { action(); return; }
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine c) { if (c != null && c.owner == owner) c.done = true; }
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && c.stack.Contains(routine))) c.done = true;
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner)) c.done = true;
		}

		/// <summary>Runs a coroutine up to its next wait: null waits a frame, WaitForSeconds scaled time, an IEnumerator or Coroutine until it ends.</summary>
		static void Advance(Coroutine c)
		{
			c.waiting = null;
			while (!c.done && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more = false;
				Guard(() => more = top.MoveNext());
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				c.frame = Time.frameCount;
				c.waiting = y ?? c;
				return;
			}
			c.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.waiting == null) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.waiting == c && c.frame == Time.frameCount) continue;
				if (c.waiting is WaitForSeconds && Time.time < c.resumeAt) continue;
				if (c.waiting is Coroutine other && other != c && !other.done) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void ScheduleDestroy(Object o, float delay) => destroys.Add((o, Time.time + delay));

		static void FlushDestroys()
		{
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				bool active = g.activeInHierarchy;
				foreach (Component c in g.components.ToList()) DestroyComponent(c, active);
				g.transform.parentTransform?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c && !(c is Transform))
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour m)
			{
				if (active && m.enabled && m.awoken) Call(m, "OnDisable");
				if (m.awoken) Call(m, "OnDestroy");
				StopCoroutines(m);
				behaviours.Remove(m);
			}
			Physics2D.Forget(c);
			c.destroyed = true;
		}

		/// <summary>Instantiate: a GameObject is cloned with its children and its components' fields; references into the original point into the clone.</summary>
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)CopyFields(so, Activator.CreateInstance(so.GetType(), true), null);
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			int first = objects.Count;
			bool wasAsset = MakingAssets;
			MakingAssets = false;
			building++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
				clone.name = source.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, false);
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			}
			finally { building--; MakingAssets = wasAsset; }
			if (building == 0) Wake(objects.Skip(first).ToList());
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			g.activeSelfFlag = source.activeSelfFlag;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = g;
				g.components.Add(copy);
				map[c] = copy;
				ComponentAdded(copy);
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		static object CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "awoken" || f.Name == "started") continue;
					object v = f.GetValue(from);
					if (map != null && v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
					f.SetValue(to, v);
				}
			return to;
		}
	}
}
