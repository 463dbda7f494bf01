using UnityEngine;
using System;

/// <summary>
/// One full-screen quad in front of the HUD camera, kept across scene loads, that fades between
/// two colours or drops a curtain, then calls back. It runs on unscaled time, so it also fades
/// while the game is paused.
/// </summary>
public class ScreenFader : MonoBehaviour
{
	const float SCREEN_SIZE = 40f;
	const float CAMERA_DISTANCE = 1f;

	private static ScreenFader instance;

	private Color fromColor, toColor;
	private Vector3 fromPosition, toPosition;
	private float duration, elapsed;
	private AnimationCurve curve;
	private Action onFinish;
	private bool running;
	private Material material;

	public Color color { get { return material.color; } }

	private static ScreenFader Fader
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("ScreenFader");
				DontDestroyOnLoad(go);
				go.AddComponent<MeshFilter>().mesh = PlaneGenerator.GenerateBasicPlane(SCREEN_SIZE, SCREEN_SIZE);
				MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
				instance = go.AddComponent<ScreenFader>();
				instance.material = new Material(Shader.Find("Unlit/Transparent"));
				instance.material.color = Color.clear;
				meshRenderer.sharedMaterial = instance.material;
			}
			return instance;
		}
	}

	/// <summary>
	/// Fades from the given colour to the same colour with the opposite alpha: an opaque colour
	/// fades the screen in from it, a clear one fades the screen out to it.
	/// </summary>
	public static void FadeScreen(Color from, float time)
	{
		FadeScreen(from, time, null);
	}

	public static void FadeScreen(Color from, float time, Action onFinish)
	{
		Color to = from;
		to.a = 1f - from.a;
		AdvancedFade(from, to, time, null, 0, 100, null, onFinish);
	}

	public static ScreenFader AdvancedFade(Color from, Color to, float time, Texture texture, int layer, int depth, AnimationCurve curve = null, Action onFinish = null)
	{
		ScreenFader fader = Fader;
		fader.CustomFade(from, to, time, texture, layer, depth, curve, onFinish);
		return fader;
	}

	/// <summary>
	/// Lowers an opaque curtain of the given colour from position (its bottom edge) until it covers
	/// the view, over time seconds.
	/// </summary>
	public static void RunCurtainFall(Vector2 position, float time, Action onFinish)
	{
		ScreenFader fader = AdvancedFade(Color.black, Color.black, time, null, 0, 100, null, onFinish);
		Camera view = Camera.main;
		float viewHeight = view != null ? view.orthographicSize * 2f : SCREEN_SIZE;
		float z = view != null ? view.transform.position.z + CAMERA_DISTANCE : 0f;
		fader.fromPosition = new Vector3(position.x, position.y + SCREEN_SIZE * 0.5f, z);
		fader.toPosition = fader.fromPosition - new Vector3(0f, viewHeight, 0f);
		fader.transform.position = fader.fromPosition;
	}

	/// <summary>
	/// texture is drawn tinted by the colour when given; layer is the object's layer and depth its
	/// draw order over the HUD; curve shapes the progress (linear when null).
	/// </summary>
	public void CustomFade(Color from, Color to, float time, Texture texture, int layer, int depth, AnimationCurve curve = null, Action onFinish = null)
	{
		fromColor = from;
		toColor = to;
		duration = time;
		elapsed = 0f;
		this.curve = curve;
		this.onFinish = onFinish;
		gameObject.layer = layer;
		renderer.sortingOrder = depth;
		material.mainTexture = texture;
		material.color = from;

		Camera view = GameUI.display != null ? GameUI.display : Camera.main;
		if (view != null)
			transform.position = view.transform.position + view.transform.forward * (view.nearClipPlane + CAMERA_DISTANCE);
		fromPosition = toPosition = transform.position;

		running = true;
		if (duration <= 0f)
			EndFade();
	}

	/// <summary>
	/// Jumps to the end of the fade and calls back now.
	/// </summary>
	public void EndFade()
	{
		elapsed = duration;
		Apply(1f);
		running = false;
		Action callback = onFinish;
		onFinish = null;
		if (callback != null)
			callback();
	}

	void Update()
	{
		if (!running)
			return;
		elapsed += Time.unscaledDeltaTime;
		if (elapsed >= duration)
			EndFade();
		else
			Apply(elapsed / duration);
	}

	private void Apply(float progress)
	{
		float t = curve != null ? curve.Evaluate(progress) : progress;
		material.color = Color.Lerp(fromColor, toColor, t);
		transform.position = Vector3.Lerp(fromPosition, toPosition, t);
	}
}
