/*
 * Applies a full-screen grayscale blend controlled by Ratio. FadeIn and FadeOut restart one eased
 * coroutine that moves Ratio toward 1 or 0. Each rendered frame, the clamped Ratio goes to the
 * shader's _Ratio during the blit.
 */
using UnityEngine;


/// <summary>
/// 画面全体にかけるグレースケールエフェクト.
/// </summary>
public class GrayscaleEffect : ImageEffectBase
{
	#region Constants

	private const float SPEED = 2.0f;

	#endregion

	public static GrayscaleEffect Instance;

	#region Serialize Variables

	private AnimationCurve easeCurve_;
	private float ratio_;
	/// <summary>
	/// Setting zero or below disables the component, so OnRenderImage stops until a positive value
	/// or a fade re-enables it.
	/// </summary>
	public float Ratio
	{
		set
		{
			ratio_ = value;
			if( value <= 0.0f )		{enabled = false;}
			else					{enabled = true;}
		}
		get { return ratio_; }
	}

	#endregion

	#region Private Variables

	#endregion

	#region MonoBehaviour functions

	private void Awake()
	{
		Instance = this;
		Ratio = 0f;

		easeCurve_ = AnimationCurve.EaseInOut(0f,0f,1f,1f);
	}

	private void OnEnable()
	{
		GL.InvalidateState ();
	}

	public void FadeIn()
	{
		this.enabled = true;
		StopCoroutine ("Fade");
		StartCoroutine ("Fade",1f);
	}

	public void FadeOut()
	{
		this.enabled = true;
		StopCoroutine ("Fade");
		StartCoroutine ("Fade",0f);
	}

	/// <summary>
	/// rate grows by deltaTime times 2 per frame, so at 60 fps about 30 frames pass before the loop
	/// ends, roughly half a second.
	/// </summary>
	private System.Collections.IEnumerator Fade(float endRatio){
		float rate = 0f;
		float baseRatio = Ratio;
		while(rate <= 1f)
		{
			rate += Time.deltaTime * SPEED ;
			Ratio = Mathf.Lerp(baseRatio,endRatio,easeCurve_.Evaluate(rate));
			yield return null;
		}
	}


	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat ("_Ratio", Mathf.Clamp01(Ratio));
		Graphics.Blit (source,destination,material);
	}

	#endregion

	#region Public Functions

	#endregion
}
