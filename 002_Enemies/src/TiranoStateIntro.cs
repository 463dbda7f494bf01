/*
 * Boss entrance. Awake records the placed position as the rest position and hides the boss at y =
 * -9. On enable, the intro effect, a shake and the rise sound start at once; after 2 s the boss
 * rises linearly to rest over 5 s, then roars, and goes idle 2.15 s later. 3.5 s into the rise,
 * the game camera's grayscale controller is enabled.
 */
using System;
using UnityEngine;

public class TiranoStateIntro : BossState
{
	private enum Stage
	{
		Delay,
		Rise,
		Roar
	}
	private Vector3 hiddenPosition;
	private Vector3 restPosition;
	private TiranoStateIntro.Stage stage;

	protected override void Awake()
	{
		base.Awake();
		// Both positions copy the scene position and only hiddenPosition is lowered, so the rise
		// is purely vertical.
		this.hiddenPosition = (this.restPosition = this._bossObject.transform.position);
		this.hiddenPosition.y = -9f;
		this._bossObject.transform.position = this.hiddenPosition;
	}

	private void OnEnable()
	{
		this.stage = TiranoStateIntro.Stage.Delay;
		this._time = 0f;
		this.CreateTimer(2f, new System.Action(() => {
			this.StartRise();
		}));
		Vector2 position = this.restPosition;
		// The effect sits at the rest x but at a fixed y of 1.25.
		position.y = 1.25f;
		(this._vfxHelper as TiranoVfx).StartIntro(position);
		GameCamera.instance.ShakeScreen(6.5f, 7f);
		SoundPlayer.PlaySound("boss_tirano_rise");
	}

	protected override void OnDisable()
	{
	}

	private void StartRise()
	{
		this.stage = TiranoStateIntro.Stage.Rise;
		this._time = 0f;
		this._animator.ResetTrigger("AppearFinishedTrigger");
		this.CreateTimer(3.5f, new System.Action(() => {
			GameObject.Find("Game Camera").GetComponent<TiranoCamera>().enabled = true;
		}));
	}

	protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
		base.Update();
		TiranoStateIntro.Stage stage = this.stage;
		if (stage == TiranoStateIntro.Stage.Rise)
		{
			this.UpdateRise();
		}
	}

	private void UpdateRise()
	{
		// The factor _time / 5 reaches 1 at 5 s, but the 0.1 check ends the rise a bit sooner: a
		// 10-unit rise stops at 4.95 s.
		Vector3 a = Vector3.Lerp(this.hiddenPosition, this.restPosition, this._time / 5f);
		this._bossObject.transform.position = a;
		if (Vector3.Distance(this._bossObject.transform.position, this.restPosition) <= 0.1f)
		{
			this._bossObject.transform.position = this.restPosition;
			this.Roar();
		}
	}

	private void Roar()
	{
		this.stage = TiranoStateIntro.Stage.Roar;
		(this._vfxHelper as TiranoVfx).StopIntro();
		(this._vfxHelper as TiranoVfx).StartFeet();
		this.RoarAnim();
	}

	private void RoarAnim()
	{
		this._animator.SetTrigger("RoarTrigger");
		GameCamera.instance.ShakeScreen(1f, 30f);
		this.CreateTimer(2.15f, new System.Action(() => {
			this.ChangeToIdle();
		}));
		SoundPlayer.PlaySound("boss_tirano_roar");
	}
}
