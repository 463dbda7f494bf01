// Plain stand-in for the Unity engine: cameras (real orthographic point conversion), renderers, text
// meshes, particles, Animator (keeps its parameters, follows its state graph, sends its clips' events), Animation and
// AudioSource (keeps clip, volume, time advancing while it plays). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { SolidColor, Depth }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float? aspectOverride;

		/// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				// If no enabled camera is tagged MainCamera, this stub falls back to the first
				// enabled camera, whereas Unity returns null.
				Camera[] cameras = Loop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
				return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
			}
		}

		public float aspect
		{
			get { return aspectOverride ?? (pixelHeight > 0 ? pixelWidth / pixelHeight : 1f); }
			set { aspectOverride = value; }
		}
		public void ResetAspect() { aspectOverride = null; }
		public float pixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }
		public float pixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }
		public Rect pixelRect
		{
			get { float w = Screen.width, h = Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 local = new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public void Render() { }
		public Shader replacementShader;
		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; }
		internal override void CopyEngineState(Component source) { aspectOverride = ((Camera)source).aspectOverride; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = { new Material((Shader)null) };
		public Material sharedMaterial { get { return mats[0]; } set { mats[0] = value; } }
		public Material material { get { return mats[0]; } set { mats[0] = value; } }
		public Material[] materials { get { return mats; } set { mats = value; } }
		public int sortingOrder, sortingLayerID;
		public bool castShadows, receiveShadows;
		/// <summary>
		/// This is only enabled and active in this stub, while Unity's isVisible is true only when
		/// some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// This stub gives a box of the transform's lossy scale at its position, where Unity's
		/// bounds enclose what the renderer actually draws.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		internal override void CopyEngineState(Component source) { mats = ((Renderer)source).mats.Select(m => m == null ? null : new Material(m)).ToArray(); }
	}

	/// <summary>Beside a TextMesh its bounds are the text's: characterSize * lineSpacing per line, half a characterSize per character of the longest line.</summary>
	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text == null) return base.bounds;
				string[] lines = text.text.Split('\n');
				Vector3 size = Vector3.Scale(new Vector3(lines.Max(l => l.Length) * text.characterSize * 0.5f, lines.Length * text.characterSize * text.lineSpacing, 0f), transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
			}
		}
	}
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 size = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public bool richText = true;
		public Color color = Color.white;
		public TextAnchor anchor;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop = true, playOnAwake = true;
		public float duration = 1f, startLifetime = 1f, startSpeed = 1f, startSize = 1f, emissionRate = 10f, playbackSpeed = 1f, time;
		public bool enableEmission = true;
		public int particleCount { get; private set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		/// <summary>
		/// Emitted particles are only counted and never expire here, so particleCount falls only on
		/// Clear, unlike Unity, where particles die after their lifetime.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object { public float length = 1f; }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f, weight = 1f, normalizedTime;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// <summary>The legacy animation component: keeps its clips and which one plays; nothing moves.</summary>
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		string playing;
		public AnimationState this[string name] { get { return states.TryGetValue(name, out var s) ? s : null; } }
		public AnimationClip GetClip(string name) { return this[name] != null ? this[name].clip : null; }
		public void Rewind(string name) { if (this[name] != null) this[name].time = 0f; }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; }
		public void AddClip(AnimationClip clip, string name) { states[name] = new AnimationState { name = name, clip = clip }; }
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// This stub gives true for any name, even with no clip of that name, whereas Unity's Play
		/// gives false when the animation can't be played.
		/// </summary>
		public bool Play(string name) { playing = name; return true; }
		public bool Play(string name, PlayMode mode) { return Play(name); }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public bool isPlaying { get { return playing != null; } }
		public System.Collections.IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float normalized;
		public bool IsName(string name) { return Animator.StringToHash(name) == hash || hash == Animator.StringToHash("Base Layer." + name); }
		public float normalizedTime { get { return normalized; } }
		/// <summary>
		/// The length is a fixed 1 and loop is always false here, where Unity reports the playing
		/// clip's length and whether it loops; normalizedTime is therefore seconds times speed.
		/// </summary>
		public float length { get { return 1f; } }
		public bool loop { get { return false; } }
	}

	/// <summary>The state graph of an Animator, loaded as a Resources asset: its first state and the transitions
	/// between states, each taken on a trigger, on a bool parameter's value, or after a time in the state.</summary>
	public class RuntimeAnimatorController : Object
	{
		public string defaultState;
		public AnimatorTransition[] transitions = new AnimatorTransition[0];
		/// <summary>What the states' clips fire: there are no clips, but their events are data.</summary>
		public AnimatorClipEvent[] events = new AnimatorClipEvent[0];
	}

	/// <summary>A clip's event: once its state has run time seconds, function(argument) is sent to the Animator's GameObject.</summary>
	[Serializable]
	public class AnimatorClipEvent
	{
		public string state, function, argument;
		public float time;
	}

	[Serializable]
	public class AnimatorTransition
	{
		/// <summary>from: a state name, or "Any"; exitTime: seconds in the state, or -1 to wait on a parameter only;
		/// intName: an integer parameter that must equal intValue.</summary>
		public string from, to, trigger, boolName, intName;
		public bool boolValue = true;
		public int intValue;
		public float exitTime = -1f;
	}
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely, BasedOnRenderers = 1 }

	/// <summary>Keeps its parameters and its state; follows its state graph asset, and sends the events its states' clips fire.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, string> names = new Dictionary<int, string>();
		int state;
		float stateStart;
		readonly HashSet<AnimatorClipEvent> fired = new HashSet<AnimatorClipEvent>();
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorCullingMode cullingMode;
		public string currentState { get { return names.TryGetValue(state, out var n) ? n : null; } }

		internal static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}
		int Key(string name) { int h = StringToHash(name); names[h] = name; return h; }
		T Get<T>(int id) { return parameters.TryGetValue(id, out object v) ? (T)v : default(T); }

		public void SetFloat(string name, float value) { parameters[Key(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		/// <summary>
		/// The damp and delta times are ignored and the value is set at once, unlike Unity, which
		/// moves the parameter toward the value over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return Get<float>(Key(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetBool(string name, bool value) { parameters[Key(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return Get<bool>(Key(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { parameters[Key(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return Get<int>(Key(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetTrigger(string name) { parameters[Key(name)] = true; }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { parameters[Key(name)] = false; }
		public void ResetTrigger(int id) { parameters[id] = false; }
		public bool IsParameterTrue(string name) { return Get<object>(Key(name)) is bool b && b; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(Key(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		/// <summary>
		/// The layer is ignored, and normalizedTime moves the state's start back by that many
		/// seconds.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime) { state = stateNameHash; stateStart = Time.time - normalizedTime; fired.Clear(); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = state, normalized = (Time.time - stateStart) * speed }; }
		/// <summary>
		/// Manual evaluation does nothing here, where Unity advances the animator by deltaTime; in
		/// this stub the graph moves only through Advance.
		/// </summary>
		public void Update(float deltaTime) { }

		/// <summary>Once a frame after Update: enters the controller's first state, takes the first transition whose
		/// condition holds, then sends each event of the state that is due and not yet sent since the state began.</summary>
		internal void Advance()
		{
			if (runtimeAnimatorController == null) return;
			if (state == 0 && runtimeAnimatorController.defaultState != null) Play(runtimeAnimatorController.defaultState);
			foreach (AnimatorTransition t in runtimeAnimatorController.transitions)
			{
				if (t.from != "Any" && Key(t.from) != state) continue;
				bool ready = t.trigger != null ? IsParameterTrue(t.trigger)
					: t.boolName != null ? GetBool(t.boolName) == t.boolValue
					: t.intName != null ? GetInteger(t.intName) == t.intValue
					: t.exitTime >= 0f && Time.time - stateStart >= t.exitTime;
				if (!ready) continue;
				if (t.trigger != null) ResetTrigger(t.trigger);
				Play(t.to);
				break;
			}
			foreach (AnimatorClipEvent e in runtimeAnimatorController.events)
				if (Key(e.state) == state && (Time.time - stateStart) * speed >= e.time && fired.Add(e))
					gameObject.SendMessage(e.function, e.argument);
		}
		internal override void CopyEngineState(Component source) { foreach (var p in ((Animator)source).parameters) parameters[p.Key] = p.Value; }
	}

	/// <summary>Keeps clip, volume and pitch; time advances while it plays and it stops at the clip's end unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, pan, panStereo, spatialBlend, priority = 128, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
		public bool loop, mute, playOnAwake = true, bypassEffects, ignoreListenerVolume, ignoreListenerPause;
		bool playing, paused;
		float startedAt, offset;
		/// <summary>The clips PlayOneShot was asked to play, most recent last.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying
		{
			get
			{
				if (playing && !paused && !loop && clip != null && time >= clip.length) playing = false;
				return playing && !paused;
			}
		}
		public float time
		{
			get
			{
				if (!playing) return offset;
				float t = paused ? offset : offset + (Time.time - startedAt) * pitch;
				return clip != null && clip.length > 0f ? (loop ? t % clip.length : Mathf.Min(t, clip.length)) : t;
			}
			set { offset = value; startedAt = Time.time; }
		}
		public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } set { time = clip == null ? 0 : value / (float)clip.frequency; } }
		public void Play() { playing = true; paused = false; offset = 0f; startedAt = Time.time; }
		/// <summary>
		/// The delay is ignored and playback starts at once, while Unity delays the start by that
		/// many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; paused = false; offset = 0f; }
		public void Pause() { if (playing && !paused) { offset = time; paused = true; } }
		public double scheduledEnd = double.MaxValue;
		/// <summary>
		/// Playback starts immediately here rather than at the given dspTime as in Unity.
		/// </summary>
		public void PlayScheduled(double dspTime) { Play(); }
		public void SetScheduledEndTime(double dspTime) { scheduledEnd = dspTime; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
	}

	public static class AudioSettings { public static double dspTime { get { return Time.unscaledTime; } } }

	public class AudioListener : Behaviour { }

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f, range = 10f; }

	public class GUIElement : Behaviour { }
	public class GUILayer : Behaviour { }

	public static class GL
	{
		public static void InvalidateState() { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class RenderSettings { public static Color ambientLight; }

	/// <summary>Nothing is drawn, so there is one quality level: 0.</summary>
	public static class QualitySettings { public static int GetQualityLevel() { return 0; } }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
}

namespace UnityEngine.UI
{
	/// <summary>The engine's UI package: the game names the namespace and uses none of it.</summary>
	internal static class Namespace { }
}
