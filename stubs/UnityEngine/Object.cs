// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get => objectName; set => objectName = value; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => id;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
		public override int GetHashCode() => id;
		/// <summary>
		/// Uses the short type name, so a GameObject named Cube prints as "Cube (GameObject)". The
		/// engine gives the full type name here, as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) { if (!(o is null)) Player.ScheduleDestroy(o, 0); }
		public static void Destroy(Object o, float t) { if (!(o is null)) Player.ScheduleDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!(o is null)) Player.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.persistent = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Player.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Player.Clone(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Player.Clone(original, null, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Player.Clone(original, parent, position, rotation);
		public static Object Instantiate(Object original) => Player.Clone(original, null, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Player.Clone(original, null, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Player.ActiveObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type t) => Player.ActiveObjectsOfType(t).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type t) => Player.ActiveObjectsOfType(t).ToArray();
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool persistent;
		internal bool isAsset;
		internal bool awakened;
		public int layer;
		/// <summary>
		/// Any string is accepted, and CompareTag below only compares strings. The engine instead
		/// throws when this is set to a tag the project does not define, and logs an error when
		/// CompareTag gets one.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Player.MakingAssets;
			awakened = !isAsset && !Player.Building;
			components.Add(new Transform { gameObject = this });
			Player.Register(this);
		}
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Scene scene => isAsset ? default : new Scene(persistent ? "DontDestroyOnLoad" : SceneManager.GetActiveScene().name);

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			Player.ActivationChanged(this, before);
		}

		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			if (t == typeof(RectTransform)) return ((Transform)components[0]).BecomeRect();
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			JsonUtility.FillDefaults(c);
			components.Add(c);
			Player.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessageUpwards(string method) => SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string method, object value) => SendMessageUpwards(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string method, SendMessageOptions options) => SendMessageUpwards(method, null, options);
		public void SendMessageUpwards(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent) received |= Messages.Send(t.gameObject, method, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method) => BroadcastMessage(method, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, object value) => BroadcastMessage(method, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in transform.GetComponentsInChildren<Transform>()) received |= Messages.Send(t.gameObject, method, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}

		/// <summary>The first active object of that name; a name with '/' is a path from a root.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Player.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Player.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Player.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string method) => gameObject.SendMessage(method);
		public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);
		public void SendMessage(string method, SendMessageOptions options) => gameObject.SendMessage(method, options);
		public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value, options);
		public void SendMessageUpwards(string method) => gameObject.SendMessageUpwards(method);
		public void SendMessageUpwards(string method, object value) => gameObject.SendMessageUpwards(method, value);
		public void SendMessageUpwards(string method, SendMessageOptions options) => gameObject.SendMessageUpwards(method, options);
		public void SendMessageUpwards(string method, object value, SendMessageOptions options) => gameObject.SendMessageUpwards(method, value, options);
		public void BroadcastMessage(string method) => gameObject.BroadcastMessage(method);
		public void BroadcastMessage(string method, object value) => gameObject.BroadcastMessage(method, value);
		public void BroadcastMessage(string method, SendMessageOptions options) => gameObject.BroadcastMessage(method, options);
		public void BroadcastMessage(string method, object value, SendMessageOptions options) => gameObject.BroadcastMessage(method, value, options);
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Player.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine c) => Player.StopCoroutine(this, c);
		public void StopCoroutine(IEnumerator routine) => Player.StopCoroutine(this, routine);
		public void StopAllCoroutines() => Player.StopCoroutines(this);
		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type t)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(t, true);
			JsonUtility.FillDefaults(o);
			return o;
		}
	}

	/// <summary>Finds and calls the engine's messages (Update, OnTriggerEnter2D, SendMessage's methods) by reflection.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The instance method of that name with that many parameters, private ones and base classes' included.</summary>
		public static MethodInfo Find(Type type, string name, int parameters)
		{
			if (cache.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == parameters);
			cache[(type, name, parameters)] = m;
			return m;
		}

		/// <summary>The one-parameter method of that name whose parameter takes the argument.</summary>
		static MethodInfo FindFor(Type type, string name, object arg)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.GetParameters().Length != 1) continue;
					Type p = mi.GetParameters()[0].ParameterType;
					if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) return mi;
				}
			return null;
		}

		/// <summary>Calls a message on one component: with its argument where the method takes one, else without.</summary>
		public static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = FindFor(c.GetType(), name, arg);
			if (m != null)
			{
				Invoke(m, c, new[] { arg });
				return true;
			}
			m = Find(c.GetType(), name, 0);
			if (m == null) return false;
			Invoke(m, c, null);
			return true;
		}

		public static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>SendMessage's rule: every script on an active object, enabled or not.</summary>
		public static bool Send(GameObject g, string name, object arg)
		{
			if (!g.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Call(c, name, arg);
			return received;
		}
	}
}
