/*
 * Fire attack that the idle state picks at low health. The boss marches between x = -10.2 and x =
 * 24.2, each leg aimed at the side of the furthest player, dropping embers from its mouth. When a
 * leg ends after traceDuration seconds, the boss eases back to its start position, the fire
 * effects and sound stop, and it goes idle.
 */
using System;
using UnityEngine;

public class TiranoStateFireTrace : BossState
{
	private enum Stage
	{
		Start,
		StartBreath,
		SweepScreen,
		MidwayPause,
		MoveHome
	}
	public GameObject emberPrefab;
	private Vector3 startPosition;
	private float leftTargetX = -10.2f;
	private float rightTargetX = 24.2f;
	private float elapsed;
	/// <summary>
	/// Divisor for the SmoothStep factor on both the legs and the return trip, so any lerp lands
	/// fully by 20 s. The 0.3 threshold usually ends a leg sooner.
	/// </summary>
	private float sweepDuration = 20f;
	public float traceDuration = 15f;
	private float emberTimer;
	private TiranoStateFireTrace.Stage stage;
	private GameObject target;
	private int sweepCount;
	private float targetX;
	public float stateDuration = 5f;

	protected override void Awake()
	{
		base.Awake();
	}

	private void OnEnable()
	{
		this.startPosition = this._theBossEntity.transform.position;
		this.StartBreath();
		// StartBreath only schedules timers, so elapsed also counts the 2-second lead-in.
		this.elapsed = 0f;
	}

	protected override void OnDisable()
	{
	}

	protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
		base.Update();
		if (!base.enabled)
		{
			return;
		}
		this.elapsed += Time.deltaTime;
		switch (this.stage)
		{
		case TiranoStateFireTrace.Stage.SweepScreen:
			this.UpdateSweepScreen();
			break;
		case TiranoStateFireTrace.Stage.MoveHome:
			this.UpdateMoveHome();
			break;
		}
	}

	private void StartBreath()
	{
		this.stage = TiranoStateFireTrace.Stage.StartBreath;
		this._animator.SetTrigger("FireBreathTrigger");
		(this._vfxHelper as TiranoVfx).StartFireBreath();
		(this._theBossEntity as TiranoEnemy).StartFireSfx();
		this.sweepCount = 0;
		this.CreateTimer(2f, new System.Action(() => {
			this.StartSweepScreen();
		}));
		this.CreateTimer(2f, new System.Action(() => {
			this.StartSplashVfx();
		}));
	}

	private void StartSplashVfx()
	{
		(this._vfxHelper as TiranoVfx).StartSplash();
	}

	private void StartSweepScreen()
	{
		this._time = 0f;
		this.emberTimer = 0f;
		this.stage = TiranoStateFireTrace.Stage.SweepScreen;
		this.target = PlayerSpawner.GetFurthestPlayer(this._bossObject.transform.position).gameObject;
		Vector3 position = this.target.transform.position;
		if (Mathf.Sign(position.x - this._bossObject.transform.position.x) < 0f)
		{
			this.targetX = this.leftTargetX;
			// The first leg keeps the current facing. Later legs set facing 1 when heading for the
			// left target and -1 for the right.
			if (this.sweepCount > 0)
			{
				this._theBossEntity.LookerBase.SetLookDirection(1);
			}
			SoundPlayer.PlaySound("Boss_Tirano_Stampede_left");
		}
		else
		{
			this.targetX = this.rightTargetX;
			if (this.sweepCount > 0)
			{
				this._theBossEntity.LookerBase.SetLookDirection(-1);
			}
			SoundPlayer.PlaySound("Boss_Tirano_Stampede_Right");
		}
	}

	private void UpdateSweepScreen()
	{
		Vector2 position = this._bossObject.transform.position;
		position.x = this.targetX;
		Vector3 position2 = this._theBossEntity.collision.attackCollider.transform.position;
		this._bossObject.transform.position = Vector2.Lerp(this._bossObject.transform.position, position, Mathf.SmoothStep(0f, 1f, this._time / this.sweepDuration));
		this.emberTimer += Time.deltaTime;
		if (this.emberTimer >= 0.5f)
		{
			this.emberTimer = 0f;
			// One roll every 0.5 s, where values 0 through 50 pass, about a 51% chance of an ember
			// at the mouth's x and y = 1.
			if (UnityEngine.Random.Range(0, 100) <= 50)
			{
				Vector2 position2D = new Vector2(position2.x, 1f);
				UnityEngine.Object.Instantiate(this.emberPrefab, position2D, Quaternion.identity);
			}
		}
		if (Mathf.Abs(this._bossObject.transform.position.x - position.x) <= 0.3f)
		{
			this.MidwayPause();
		}
	}

	private void MidwayPause()
	{
		this.stage = TiranoStateFireTrace.Stage.MidwayPause;
		this.sweepCount++;
		// The duration is only checked when a leg ends, so the attack can run past traceDuration
		// by up to one leg.
		if (this.elapsed >= this.traceDuration)
		{
			this.StartMoveHome();
		}
		else
		{
			float y = 1f;
			// Before each new leg, the boss entity's y is set to 1.
			this._theBossEntity.transform.setY(y);
			this.StartSweepScreen();
		}
	}

	private void StartMoveHome()
	{
		this._time = 0f;
		this.stage = TiranoStateFireTrace.Stage.MoveHome;
		this._theBossEntity.LookerBase.SetLookDirection(1);
	}

	private void UpdateMoveHome()
	{
		Vector2 position = this.startPosition;
		// Returns to the full start position, x and y together, using the same easing as a leg.
		this._bossObject.transform.position = Vector2.Lerp(this._bossObject.transform.position, position, Mathf.SmoothStep(0f, 1f, this._time / this.sweepDuration));
		if (Mathf.Abs(this._bossObject.transform.position.x - position.x) <= 0.3f)
		{
			this.EndSweep();
		}
	}

	private void EndSweep()
	{
		(this._vfxHelper as TiranoVfx).StopSplash();
		(this._vfxHelper as TiranoVfx).StopFireBreath();
		(this._theBossEntity as TiranoEnemy).EndFireSfx();
		// Restores the y saved on enable before handing control back to idle.
		this._theBossEntity.transform.setY(this.startPosition.y);
		this.ChangeToIdle();
	}
}
