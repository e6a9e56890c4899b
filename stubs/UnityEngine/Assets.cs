// Stand-in for the engine's Resources, JsonUtility and TextAsset. An asset is one JSON file at its
// Resources path under the build's Resources folder, naming its type in "$type"; a field that refers
// to another asset holds that asset's Resources path. Art and sound are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Type[] placeholderTypes = { typeof(Sprite), typeof(AudioClip), typeof(Texture2D), typeof(Font), typeof(Material) };

		/// <summary>The Resources folder copied beside the build output.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// <summary>The asset at path, loaded once and shared; an art or sound type with no file there is a blank placeholder; else null.</summary>
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (loaded.TryGetValue(path, out Object cached) && cached) return type.IsInstanceOfType(cached) ? cached : null;
			// A path with no file of either kind still gives a blank placeholder when an art or
			// sound type is asked for, where the engine gives null for a missing asset.
			string file = Path.Combine(Root, path + ".json");
			Object asset = null;
			if (File.Exists(file)) asset = Read(path, File.ReadAllText(file));
			else if (File.Exists(Path.Combine(Root, path + ".txt"))) asset = new TextAsset(File.ReadAllText(Path.Combine(Root, path + ".txt"))) { name = Path.GetFileName(path) };
			else if (placeholderTypes.Contains(type)) asset = Placeholder(type, path);
			if (asset == null) return null;
			loaded[path] = asset;
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] LoadAll<T>(string folder) where T : Object
		{
			string dir = Path.Combine(Root, folder);
			if (!Directory.Exists(dir)) return new T[0];
			// Only .json files are gathered here, so text assets kept as .txt files and
			// placeholder art never come back from LoadAll, while the engine returns every asset
			// of the type in the folder.
			return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load<T>(Path.GetRelativePath(Root, f).Replace('\\', '/')[..^5])).Where(a => a != null).ToArray();
		}

		static Object Read(string path, string json)
		{
			JsonObject node;
			try { node = JsonNode.Parse(json) as JsonObject; }
			catch (JsonException e) { throw new ArgumentException("Asset '" + path + "' is not valid JSON: " + e.Message); }
			if (node == null || !node.ContainsKey("$type")) return new TextAsset(json) { name = Path.GetFileName(path) };
			Type t = JsonUtility.FindType((string)node["$type"]) ?? throw new ArgumentException("Asset '" + path + "' names an unknown type " + node["$type"]);
			Object asset = placeholderTypes.Contains(t) ? Placeholder(t, path) : (Object)Activator.CreateInstance(t, true);
			asset.name = Path.GetFileName(path);
			loaded[path] = asset;
			JsonUtility.FillDefaults(asset);
			JsonUtility.Populate(asset, node, true);
			return asset;
		}

		/// <summary>Blank art: a 32 x 32 white opaque sprite (or the size its file gives) at 100 pixels a unit, pivot in the middle; silent sound.</summary>
		static Object Placeholder(Type type, string path)
		{
			Object o;
			if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 100);
			else if (type == typeof(Texture2D)) o = new Texture2D(32, 32);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			return o;
		}
	}

	/// <summary>The engine's JSON rules: public and [SerializeField] fields of serializable types, no properties, no dictionaries, enums as numbers.</summary>
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			// OnBeforeSerialize is never called on the way out, so a type that packs its data in
			// that callback is written unpacked, unlike the engine, which calls it before
			// serializing.
			if (obj == null) return "";
			return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		/// <summary>Malformed text throws ArgumentException; empty text gives null.</summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object o = Create(type);
			FromJsonOverwrite(json, o);
			return o;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonObject node;
			try { node = JsonNode.Parse(json) as JsonObject; }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			if (node == null) throw new ArgumentException("JSON must represent an object type.");
			Populate(objectToOverwrite, node, false);
		}

		/// <summary>
		/// What the engine's serializer gives a new script or asset: empty strings and lists, and an
		/// instance of each serializable class field, where the code left them null.
		/// </summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				if (f.FieldType == typeof(string)) f.SetValue(target, "");
				else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsClass)
				{
					object value = Create(f.FieldType);
					if (!(value is IList)) FillDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		internal static Type FindType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

		static object Create(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static readonly Dictionary<Type, List<FieldInfo>> fieldsOf = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> Fields(Type type)
		{
			if (!fieldsOf.TryGetValue(type, out List<FieldInfo> fields)) fieldsOf[type] = fields = SerializedFields(type).ToList();
			return fields;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t) || t == typeof(LayerMask)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t).IsSerializableElement();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t).IsSerializableElement();
			return !t.IsGenericType && !t.IsAbstract && !t.IsInterface && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool IsSerializableElement(this Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);
		static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

		static JsonNode Write(object value, Type type)
		{
			if (value == null) return type == typeof(string) ? JsonValue.Create("") : null;
			if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
			if (type == typeof(LayerMask)) return JsonValue.Create(((LayerMask)value).value);
			if (type.IsPrimitive || type == typeof(string))
				return value switch
				{
					bool b => JsonValue.Create(b),
					string s => JsonValue.Create(s),
					float f => JsonValue.Create(f),
					double d => JsonValue.Create(d),
					_ => JsonValue.Create(Convert.ToInt64(value))
				};
			// A reference to another object is written as that object's name, where the engine
			// writes an object holding its instance ID.
			if (value is Object o) return o ? JsonValue.Create(o.name) : null;
			if (value is IList list)
			{
				JsonArray a = new JsonArray();
				foreach (object item in list) a.Add(Write(item, Element(type)));
				return a;
			}
			JsonObject obj = new JsonObject();
			foreach (FieldInfo f in Fields(type)) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
			return obj;
		}

		internal static void Populate(object target, JsonObject node, bool assetReferences)
		{
			Type type = target.GetType();
			foreach (FieldInfo f in Fields(type))
				if (node.TryGetPropertyValue(f.Name, out JsonNode v))
					f.SetValue(target, Read(v, f.FieldType, f.GetValue(target), assetReferences));
			(target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		static object Read(JsonNode v, Type type, object current, bool assetReferences)
		{
			try
			{
				if (typeof(Object).IsAssignableFrom(type))
					return v == null || !assetReferences ? null : Resources.Load((string)v, type);
				if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
				if (type.IsEnum) return Enum.ToObject(type, v.GetValue<long>());
				if (type == typeof(LayerMask)) return (LayerMask)v.GetValue<int>();
				if (type == typeof(bool)) return v.GetValue<bool>();
				if (type == typeof(string)) return (string)v;
				if (type.IsPrimitive) return Convert.ChangeType(v.GetValue<double>(), type);
				if (type.IsArray || type.IsGenericType)
				{
					Type e = Element(type);
					IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
					foreach (JsonNode item in (JsonArray)v) items.Add(Read(item, e, null, assetReferences));
					if (!type.IsArray) return items;
					Array arr = Array.CreateInstance(e, items.Count);
					items.CopyTo(arr, 0);
					return arr;
				}
				object target = current;
				if (target == null)
				{
					target = Create(type);
					FillDefaults(target);
				}
				Populate(target, (JsonObject)v, assetReferences);
				return target;
			}
			catch (Exception e) when (e is InvalidOperationException || e is InvalidCastException || e is FormatException)
			{
				throw new ArgumentException("JSON value for " + type.Name + " is of the wrong kind: " + v.ToJsonString());
			}
		}
	}
}
