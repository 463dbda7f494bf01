/*
 * Fades the grayscale effect on this object between 1 (full) and 0 (none), depending on whether
 * any player is in wonder form. Each frame, CheckTriggerFade starts a fade only from a settled
 * endpoint, and UpdateFade then eases the ratio toward the target. ForceRatio cancels any fade and
 * locks the ratio for good. Start disables the component, so it does nothing until something
 * re-enables it.
 */
using UnityEngine;

public class TiranoCamera : MonoBehaviour
{
	private bool isFading;
	private bool ratioLocked;
	private float targetRatio;
	private float fadeTime;
	private GrayscaleEffect grayscale;

	private void Start()
	{
		this.isFading = false;
		this.ratioLocked = false;
		this.grayscale = base.GetComponent<GrayscaleEffect>();
		base.enabled = false;
	}

	private void Update()
	{
		this.CheckTriggerFade();
		this.UpdateFade();
	}

	private void StartFade(float ratio)
	{
		this.isFading = true;
		this.fadeTime = 0f;
		this.targetRatio = ratio;
	}

	private void UpdateFade()
	{
		if (this.isFading)
		{
			this.fadeTime += Time.deltaTime;
			// The lerp starts from the current ratio and its factor grows each frame, so the
			// approach speeds up. After 10 s, fadeTime * 0.1 reaches 1 and the ratio lands on the
			// target.
			this.grayscale.Ratio = Mathf.Lerp(this.grayscale.Ratio, this.targetRatio, this.fadeTime * 0.1f);
			if (Mathf.Abs(this.grayscale.Ratio - this.targetRatio) <= 0.01f)
			{
				this.grayscale.Ratio = this.targetRatio;
				this.isFading = false;
			}
		}
	}

	private void CheckTriggerFade()
	{
		if (this.ratioLocked)
		{
			return;
		}
		if (this.isFading)
		{
			return;
		}
		bool inWonderForm = PlayerSpawner.PlayerInWonderForm(Players.Any);
		// These are exact comparisons, so a fade only begins from a ratio sitting exactly at 0 or
		// 1.
		if (inWonderForm && this.grayscale.Ratio == 1f)
		{
			this.StartFade(0f);
		}
		else if (!inWonderForm && this.grayscale.Ratio == 0f)
		{
			this.StartFade(1f);
		}
	}

	public void ForceRatio(float ratio)
	{
		this.grayscale.Ratio = ratio;
		this.isFading = false;
		this.ratioLocked = true;
	}
}
