// Stand-in for the engine's rendering, sound and animation types. Nothing is drawn or heard: each
// component keeps the values the scripts set, so the host and the tests can read what would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>A blank placeholder image: every pixel white and opaque until set.</summary>
	public class Texture2D : Object
	{
		readonly Color[] pixels;
		public int width { get; }
		public int height { get; }
		public FilterMode filterMode { get; set; }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			Array.Fill(pixels, Color.white);
		}
		public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			Color[] block = new Color[w * h];
			for (int j = 0; j < h; j++)
				for (int i = 0; i < w; i++) block[j * w + i] = GetPixel(x + i, y + j);
			return block;
		}
		public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		/// <summary>
		/// Apply does nothing here, and set pixels read back at once. Unity's Apply uploads the
		/// changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>An RGBA PNG of the pixels, rows from the top.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a });
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width); BigEndian(header, 4, (uint)height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; BigEndian(len, 0, (uint)data.Length); s.Write(len);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4]; BigEndian(c, 0, ~crc); s.Write(c);
		}
	}

	/// <summary>A part of a texture, with its pivot in pixels and its pixels per unit.</summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));

		/// <param name="pivot">Relative to the rect: (0.5, 0.5) is its centre.</param>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
	}

	public class Font : Object
	{
		public Material material { get; set; } = new Material();
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
		/// <summary>
		/// mainTexture starts as a blank 1 by 1 texture here. Unity gives null for a material with
		/// no texture set.
		/// </summary>
		public Texture2D mainTexture { get; set; } = new Texture2D(1, 1);
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public bool HasProperty(string name) => colors.ContainsKey(name);
		public void SetColor(string name, Color c) => colors[name] = c;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color c) => colors[name] = c;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
		internal void CopyTo(MaterialPropertyBlock other) { foreach (var kv in colors) other.colors[kv.Key] = kv.Value; }
	}

	public class Renderer : Component
	{
		Material instance;
		readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; } = new Material();
		/// <summary>The renderer's own copy of its shared material, made on first use as the engine does.</summary>
		public Material material
		{
			get
			{
				// This copy takes only the shared material's _Color. Unity's instance copies every
				// property of the shared material.
				if (instance == null) { instance = new Material(); instance.SetColor("_Color", sharedMaterial.GetColor("_Color")); }
				return instance;
			}
			set => instance = value;
		}
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		/// <summary>
		/// Here isVisible only checks that the renderer is enabled and its object is active. Unity
		/// asks whether any camera renders it.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		/// <summary>The drawn area in the world: a sprite's size by the transform's scale, centred on its pivot.</summary>
		public Bounds bounds
		{
			get
			{
				Sprite s = (this as SpriteRenderer)?.sprite;
				if (s == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 scale = transform.lossyScale;
				Bounds local = s.bounds;
				return new Bounds(transform.position + Vector3.Scale(local.center, scale), new Vector3(Mathf.Abs(local.size.x * scale.x), Mathf.Abs(local.size.y * scale.y)));
			}
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyTo(block);
		public void GetPropertyBlock(MaterialPropertyBlock properties) => block.CopyTo(properties);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1.8f;
		public bool orthographic = true;
		public Color backgroundColor;
		public int cullingMask = -1;
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Player.ActiveObjectsOfType(typeof(Camera)))
					if (((Camera)o).CompareTag("MainCamera")) return (Camera)o;
				return null;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	/// <summary>Plays nothing, but keeps its clip, whether it plays and every clip it was asked to play.</summary>
	public class AudioSource : Behaviour
	{
		float startedAt = -1;
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public readonly List<AudioClip> played = new List<AudioClip>();
		public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);
		/// <summary>Seconds into the clip.</summary>
		public float time => startedAt < 0 || clip == null ? 0 : (Time.unscaledTime - startedAt) % clip.length;
		public int timeSamples => clip == null ? 0 : (int)(time * clip.frequency);
		public void Play() { startedAt = Time.unscaledTime; played.Add(clip); }
		public void Stop() => startedAt = -1;
		/// <summary>
		/// Pause resets like Stop here, so time drops to 0 and a later Play starts over. Unity's
		/// Pause keeps the playback position.
		/// </summary>
		public void Pause() => startedAt = -1;
		public void PlayOneShot(AudioClip c) => played.Add(c);
		/// <summary>
		/// volumeScale is ignored and nothing is heard; the clip is only added to played.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) => played.Add(c);
	}

	/// <summary>Labels that OnGUI drew this frame: GUI and GUILayout keep their texts for the host and the tests.</summary>
	public static class GUI
	{
		public static readonly List<string> Labels = new List<string>();
		internal static void Reset() => Labels.Clear();
		/// <summary>
		/// position and style are ignored; the text is only appended to Labels until Reset clears
		/// it.
		/// </summary>
		public static void Label(Rect position, string text) => Labels.Add(text);
		public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);
	}

	public static class GUILayout
	{
		public static void Label(string text) => GUI.Labels.Add(text);
		/// <summary>
		/// Space and the Begin/End groups do nothing here, so no layout is computed.
		/// </summary>
		public static void Space(float pixels) { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}
}
