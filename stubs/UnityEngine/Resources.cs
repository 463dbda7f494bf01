// Plain stand-in for the Unity engine: Resources.Load from the Resources/ folder beside the program.
// A prefab or ScriptableObject is a JSON file (see README: objects, components, field values; "#path" for an
// object in the same file, "@path" for another asset); a TextAsset is a text file; a texture, sprite, audio
// clip or font is a blank placeholder asset for any file that stands at that path. No file gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static string rootPath;
		/// <summary>The folder the assets are read from: Resources/ beside the program unless a test sets another.</summary>
		public static string root
		{
			get { return rootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { rootPath = value; cache.Clear(); }
		}
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly string[] textExt = { ".txt", ".bytes", ".xml", ".csv", ".json" };
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".mov", ".ogv" };
		static readonly string[] audioExt = { ".wav", ".ogg", ".mp3", ".aif" };
		static readonly string[] fontExt = { ".ttf", ".otf", ".fontsettings" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (cache.TryGetValue((path, type), out Object hit) && Object.Alive(hit)) return hit;
			string basePath = Path.Combine(root, path.Replace('\\', '/'));
			Object asset = null;
			try { asset = LoadFile(basePath, path, type); }
			catch (Exception e) when (!(e is OutOfMemoryException)) { Debug.LogError("Resources.Load(" + path + "): " + e.Message); }
			if (asset != null) cache[(path, type)] = asset;
			return asset;
		}

		static string FileWith(string basePath, string[] extensions)
		{
			return extensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
		}

		static Object LoadFile(string basePath, string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file;
			if (type == typeof(TextAsset) || (file = FileWith(basePath, new[] { ".json" })) == null)
			{
				if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
					if ((file = FileWith(basePath, textExt)) != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
				if (type.IsAssignableFrom(typeof(Sprite)) && type != typeof(Object) && (file = FileWith(basePath, imageExt)) != null)
					return new Sprite(Texture2D.Placeholder(file, name)) { name = name };
				if ((type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(MovieTexture)) && (file = FileWith(basePath, imageExt)) != null)
					return type == typeof(MovieTexture) ? new MovieTexture { name = name } : Texture2D.Placeholder(file, name);
				if (type.IsAssignableFrom(typeof(AudioClip)) && (file = FileWith(basePath, audioExt)) != null)
					return AudioClip.Placeholder(file, name);
				if (type.IsAssignableFrom(typeof(Font)) && (file = FileWith(basePath, fontExt)) != null)
					return new Font { name = name };
				return null;
			}
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip)) return null;
			Object loaded = JsonAsset.Read(File.ReadAllText(file), name);
			if (loaded is GameObject go && type != typeof(Object) && type != typeof(GameObject))
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
			return type.IsInstanceOfType(loaded) ? loaded : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir))
			{
				Object single = Load(path, type);
				return single != null ? new[] { single } : new Object[0];
			}
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(root, f).Replace('\\', '/'))
				.Select(f => f.Substring(0, f.Length - Path.GetExtension(f).Length)).Distinct().OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(f, type)).Where(o => o != null).ToArray();
		}
		/// <summary>
		/// This stub's body is empty, so the asset stays in the cache and later loads of the same
		/// path and type return the same object, unlike Unity, which frees the asset's memory so
		/// that a later load reads it again.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// This stub unloads nothing, and the operation it returns already reports isDone and
		/// progress 1, unlike Unity, which frees the assets nothing references and finishes the
		/// operation later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { finished = true }; }
	}

	/// <summary>Builds a prefab (a tree of objects with components) or a ScriptableObject from its JSON text.</summary>
	static class JsonAsset
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Read(string json, string name)
		{
			using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			JsonElement top = doc.RootElement;
			var fixups = new List<Action<GameObject>>();
			bool was = Loop.loadingAssets;
			Loop.loadingAssets = true;
			try
			{
				if (top.TryGetProperty("type", out JsonElement t) && !top.TryGetProperty("components", out _))
				{
					Type soType = FindType(t.GetString());
					var so = (Object)Activator.CreateInstance(soType, true);
					so.name = name;
					Fill(so, top, null, fixups);
					foreach (var f in fixups) f(null);
					return so;
				}
				GameObject root = Build(top, null, fixups);
				root.name = top.TryGetProperty("name", out JsonElement n) ? n.GetString() : name;
				foreach (var f in fixups) f(root);
				return root;
			}
			finally { Loop.loadingAssets = was; }
		}

		internal static Type FindType(string typeName)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(typeName) ?? a.GetType("UnityEngine." + typeName);
				if (t != null) return t;
			}
			throw new InvalidOperationException("no type " + typeName);
		}

		static GameObject Build(JsonElement e, Transform parent, List<Action<GameObject>> fixups)
		{
			var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("active", out JsonElement a)) go.activeSelfFlag = a.GetBoolean();
			if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
			if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
			if (e.TryGetProperty("position", out JsonElement p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null, null);
			if (e.TryGetProperty("rotation", out JsonElement r)) go.transform.localRotation = Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null, null));
			if (e.TryGetProperty("scale", out JsonElement s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null, null);
			var claimed = new HashSet<Component>();
			if (e.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement ce in comps.EnumerateArray())
				{
					Type type = FindType(ce.GetProperty("type").GetString());
					Component c = go.components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
					claimed.Add(c);
					if (c is Behaviour b && ce.TryGetProperty("enabled", out JsonElement en)) b.enabledFlag = en.GetBoolean();
					Fill(c, ce, go, fixups);
					NewSerializables(c);
				}
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement ch in children.EnumerateArray()) Build(ch, go.transform, fixups);
			return go;
		}

		/// <summary>A field of a [Serializable] class that the file leaves out is an instance, not null.</summary>
		static void NewSerializables(Component c)
		{
			foreach (FieldInfo f in FieldCopier.SerializedFields(c.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(c) == null && t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
					&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(t, true));
			}
		}

		static void Fill(object target, JsonElement e, GameObject owner, List<Action<GameObject>> fixups)
		{
			Type type = target.GetType();
			foreach (JsonProperty prop in e.EnumerateObject())
			{
				if (target is Object && (prop.Name == "type" || prop.Name == "enabled")) continue;	// a plain object's "type" is its own field
				FieldInfo f = null;
				for (Type t = type; t != null && f == null; t = t.BaseType) f = t.GetField(prop.Name, Members | BindingFlags.DeclaredOnly);
				PropertyInfo pi = f == null ? type.GetProperty(prop.Name, Members) : null;
				if (f == null && (pi == null || !pi.CanWrite)) throw new InvalidOperationException(type.Name + " has no member " + prop.Name);
				Type memberType = f != null ? f.FieldType : pi.PropertyType;
				Action<object> set = v => { if (f != null) f.SetValue(target, v); else pi.SetValue(target, v); };
				set(Convert(prop.Value, memberType, fixups, set));
			}
		}

		/// <summary>Converts a JSON value to the member's type; a reference to an object of the same file is set once the tree is built.</summary>
		static object Convert(JsonElement e, Type type, List<Action<GameObject>> fixups, Action<object> set)
		{
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return e.GetString();
			if (type == typeof(bool)) return e.GetBoolean();
			if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString().Replace("|", ",")) : Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), type);
			if (typeof(Object).IsAssignableFrom(type))
			{
				string r = e.GetString();
				if (r.StartsWith("@")) return Resources.Load(r.Substring(1), type);
				if (!r.StartsWith("#")) throw new InvalidOperationException("a reference starts with @ (asset) or # (object in this file): " + r);
				string path = r.Substring(1), compName = null;
				int colon = path.IndexOf(':');
				if (colon >= 0) { compName = path.Substring(colon + 1); path = path.Substring(0, colon); }
				fixups?.Add(root =>
				{
					Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
					if (t == null) throw new InvalidOperationException("no object " + path + " in " + root.name);
					Type want = compName != null ? FindType(compName) : type;
					set(want == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(want));
				});
				return null;
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = e.EnumerateArray().ToList();
				IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					int index = i;
					object v = Convert(items[i], element, fixups, x => list[index] = x);
					if (type.IsArray) list[i] = v; else list.Add(v);
				}
				return list;
			}
			if (type == typeof(LayerMask) && e.ValueKind == JsonValueKind.String) return (LayerMask)LayerMask.GetMask(e.GetString().Split('|'));
			if (type == typeof(AnimationCurve))
				return new AnimationCurve(e.EnumerateArray().Select(k => { var n = k.EnumerateArray().Select(x => x.GetSingle()).ToArray(); return n.Length >= 4 ? new Keyframe(n[0], n[1], n[2], n[3]) : new Keyframe(n[0], n[1]); }).ToArray());
			object obj = Activator.CreateInstance(type, true);
			if (e.ValueKind == JsonValueKind.Array)
			{
				// a vector, colour, rect or other plain struct: its float fields in order
				FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) fields[i++].SetValue(obj, System.Convert.ChangeType(x.GetDouble(), fields[i - 1].FieldType));
				return obj;
			}
			if (type.IsValueType)
			{
				Fill(obj, e, null, null);
				return obj;
			}
			Fill(obj, e, null, fixups);
			return obj;
		}
	}
}
