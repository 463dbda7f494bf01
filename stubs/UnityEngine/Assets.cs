// Plain stand-in for the Unity engine: assets. Textures, sprites, clips and fonts are blank placeholders
// that keep their values; a TextAsset holds its file's text.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RenderTextureFormat { ARGB32, Depth, Default = 7 }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
		public TextureWrapMode wrapMode;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>A blank texture for an image file; its size comes from a PNG header where there is one.</summary>
		internal static Texture2D Placeholder(string file, string name)
		{
			int w = 64, h = 64;
			byte[] head = new byte[24];
			using (FileStream s = File.OpenRead(file))
				if (s.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
				{
					w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
					h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
				}
			return new Texture2D(w, h) { name = name };
		}
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// The depth argument, and the format and read-write arguments of the longer overloads, are
		/// dropped here, while Unity's RenderTexture keeps them in its depth and format properties.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { }
		public bool useMipMap;
		public void DiscardContents() { }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
	}

	/// <summary>A movie: nothing plays here, so it only keeps whether it was asked to.</summary>
	public class MovieTexture : Texture
	{
		public AudioClip audioClip;
		public bool isPlaying { get; private set; }
		public bool loop;
		/// <summary>
		/// The duration is a fixed 0 in this stub, whereas Unity gives the movie's length in
		/// seconds.
		/// </summary>
		public float duration { get { return 0f; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; }
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;
		internal Sprite(Texture2D texture) { this.texture = texture; rect = new Rect(0, 0, texture.width, texture.height); pivot = new Vector2(texture.width / 2f, texture.height / 2f); }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite(texture) { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int frequency { get; internal set; } = 44100;
		public int channels { get; internal set; } = 2;
		public int samples { get { return (int)(length * frequency); } }

		/// <summary>A clip for a sound file: the length comes from a WAV header where there is one, else 1 second.</summary>
		internal static AudioClip Placeholder(string file, string name)
		{
			var clip = new AudioClip { name = name, length = 1f };
			byte[] d = File.ReadAllBytes(file);
			if (d.Length >= 44 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF")
			{
				int channels = BitConverter.ToInt16(d, 22), rate = BitConverter.ToInt32(d, 24), bits = BitConverter.ToInt16(d, 34);
				clip.channels = channels; clip.frequency = rate;
				clip.length = (d.Length - 44) / (float)Math.Max(1, rate * channels * bits / 8);
			}
			return clip;
		}
	}

	public class Font : Object
	{
		public Material material = new Material((Shader)null);
		public int fontSize = 16;
	}

	public class Shader : Object
	{
		/// <summary>
		/// A shader of any name is made up and returned here, where Unity's Shader.Find gives null
		/// when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
		public Shader shader;
		public Color color { get { return Get<Color>("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset;
		public Material(Shader shader) { this.shader = shader; color = Color.white; }
		public Material(Material source) { shader = source.shader; props = new System.Collections.Generic.Dictionary<string, object>(source.props); mainTextureOffset = source.mainTextureOffset; }
		T Get<T>(string n) { return props.TryGetValue(n, out object v) ? (T)v : default(T); }
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return Get<float>(n); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n); }
		public void SetTextureOffset(string n, Vector2 o) { if (n == "_MainTex") mainTextureOffset = o; props[n + "_ST_offset"] = o; }
		public Vector2 GetTextureOffset(string n) { return n == "_MainTex" ? mainTextureOffset : Get<Vector2>(n + "_ST_offset"); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
		/// <summary>
		/// This does nothing in the stub, unlike Unity, which computes the mesh's normals from its
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}
}
