/*
 * Fire-breath attack. The boss dips slightly, then sweeps sideways toward fixed x targets, picking
 * each side by where the furthest player is. It spawns embers and bobs on a sine wave until
 * breathDuration seconds of breath have passed, then eases back to its starting y and goes idle.
 * StartBreath schedules three 2-second timers that begin the sweep, the splash effect and a long
 * camera shake. Each sweep ends with SlowDown, a half-unit overshoot, then MidwayPause, which at
 * once starts another sweep toward a freshly chosen side.
 */
using System;
using UnityEngine;

public class TiranoStateFireBreath : BossState
{
	private enum Stage
	{
		Start,
		StartBreath,
		SweepScreen,
		SlowDown,
		MidwayPause,
		MoveHome,
		EndSweep
	}
	public GameObject emberPrefab;
	/// <summary>
	/// Overwritten at every sweep start with 2.5 times the sweep distance. It is only read as the
	/// divisor in UpdateMoveHome's easing.
	/// </summary>
	private float moveHomeDuration = 350f;
	private float homeX;
	/// <summary>
	/// The downward dip applied in StartBreath, also kept as part of the bob offset.
	/// </summary>
	private float breathYOffset = -0.2f;
	private float leftTargetX;
	private float rightTargetX = 13.5f;
	private float emberTimer;
	private Vector3 startPosition;
	private Vector2 slowDownTarget;
	public float waveAmplitude = 2f;
	/// <summary>
	/// Seconds since the breath began. It drives both the sine bob and the breathDuration cutoff.
	/// </summary>
	private float breathTime;
	public float waveFrequency = 2f;
	public float breathDuration = 15f;
	public float sweepTime;
	private Timer sweepTimer;
	private TiranoStateFireBreath.Stage stage;
	private GameObject target;
	private int sweepCount;
	private float targetX;
	private float sweepStartX;
	private SmoothStep verticalStep;
	private SmoothStep horizontalStep;

	public float stateDuration = 5f;

	protected override void Awake()
	{
		base.Awake();
		this.verticalStep = new SmoothStep();
		this.horizontalStep = new SmoothStep();
	}

	private void OnEnable()
	{
		this.startPosition = this._theBossEntity.transform.position;
		this.StartBreath();
		// StartBreath only starts a vertical step and moves nothing yet, so this is still the
		// pre-attack x.
		this.homeX = this._bossObject.transform.position.x;
		this.breathTime = 0f;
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
		// Both counters advance in every stage, including the ones that never read them.
		this.breathTime += Time.deltaTime;
		this.sweepTime += Time.deltaTime;
		switch (this.stage)
		{
		case TiranoStateFireBreath.Stage.StartBreath:
			this.UpdateStartBreath();
			break;
		case TiranoStateFireBreath.Stage.SweepScreen:
			this.UpdateSweepScreen();
			break;
		case TiranoStateFireBreath.Stage.SlowDown:
			this.UpdateSlowDown();
			break;
		case TiranoStateFireBreath.Stage.MoveHome:
			this.UpdateMoveHome();
			break;
		case TiranoStateFireBreath.Stage.EndSweep:
			this.UpdateEndSweep();
			break;
		}
		// The bob runs in every stage after StartBreath but EndSweep, which eases the body back up.
		if (this.stage > TiranoStateFireBreath.Stage.StartBreath && this.stage != TiranoStateFireBreath.Stage.EndSweep)
		{
			this.UpdateSineWave();
		}
	}

	private void StartBreath()
	{
		this.stage = TiranoStateFireBreath.Stage.StartBreath;
		this.breathTime = 0f;
		this._animator.SetTrigger("FireBreathTrigger");
		(this._vfxHelper as TiranoVfx).StartFireBreath();
		(this._theBossEntity as TiranoEnemy).StartFireSfx();
		this.sweepCount = 0;
		// All three timers share the 2-second delay, so the sweep, the splash and the long shake
		// begin together.
		this.CreateTimer(2f, new System.Action(() =>{
			this.StartSweepScreen();
		}));
		this.CreateTimer(2f, new System.Action(() => {
			this.StartSplashVfx();
		}));
		this.CreateTimer(2f, new System.Action(() => {
			this.StartSweepCameraShake();
		}));
		GameCamera.instance.ShakeScreen(1f, 2f);
		// Over 1 s the body sinks by breathYOffset, that is 0.2 units.
		this.verticalStep.StartSmoothStep(this._bossObject.transform.position.y, this._bossObject.transform.position.y + this.breathYOffset, 1f);
	}

	private void UpdateStartBreath()
	{
		float y = this.verticalStep.Update();
		this._bossObject.transform.setY(y);
	}

	private void StartSplashVfx()
	{
		(this._vfxHelper as TiranoVfx).StartSplash();
	}

	private void StartSweepCameraShake()
	{
		// Covers the rest of the breath: with breathDuration 15 and the 2 s lead-in, the shake
		// lasts 13 s.
		GameCamera.instance.ShakeScreen(this.breathDuration - 2f, 5f);
	}

	private void StartSweepScreen()
	{
		this._time = 0f;
		this.emberTimer = 0f;
		this.stage = TiranoStateFireBreath.Stage.SweepScreen;
		this.AcquireTargetPos();
		this.sweepStartX = this._bossObject.transform.position.x;
		float distance = Mathf.Abs(this.sweepStartX - this.targetX);
		// Example: a 20-unit sweep gives moveHomeDuration 50 and a horizontal step of 20 * 0.25 =
		// 5 s.
		this.moveHomeDuration = 50f * (distance / 20f);
		this.sweepTime = 0f;
		float delay = distance * 0.25f;
		this.horizontalStep.StartSmoothStep(this._bossObject.transform.position.x, this.targetX, delay);
	}

	private void AcquireTargetPos()
	{
		// Distance is measured from the attack collider, and only which side the chosen player is
		// on sets the target.
		this.target = PlayerSpawner.GetFurthestPlayer(this._theBossEntity.collision.attackCollider.transform.position).gameObject;
		Vector3 position = this._theBossEntity.collision.attackCollider.transform.position;
		// Mathf.Sign(0) is 1, so a player exactly in line with the attack collider sends the sweep
		// right.
		if (Mathf.Sign(this.target.transform.position.x - position.x) < 0f)
		{
			this.targetX = this.leftTargetX;
		}
		else
		{
			this.targetX = this.rightTargetX;
		}
	}

	private void UpdateSweepScreen()
	{
		// Only x is used: this is the sweep end point for the arrival check below.
		Vector2 position = this._bossObject.transform.position;
		position.x = this.targetX;
		Vector3 position2 = this._theBossEntity.collision.attackCollider.transform.position;
		float x = this.horizontalStep.Update();
		this._bossObject.transform.setX(x);
		this.emberTimer += Time.deltaTime;
		// One roll every 0.75 s, where values 0 through 25 pass (26 of 100), so each check has
		// about a 26% chance of dropping an ember at the mouth's x and y = 1.
		if (this.emberTimer >= 0.75f)
		{
			this.emberTimer = 0f;
			if (UnityEngine.Random.Range(0, 100) <= 25)
			{
				Vector2 position2D = new Vector2(position2.x, 1f);
				UnityEngine.Object.Instantiate(this.emberPrefab, position2D, Quaternion.identity);
			}
		}
		// The timeout is checked before arrival, so it ends the attack even mid-sweep.
		if (this.breathTime >= this.breathDuration)
		{
			this.StartEndSweep();
		}
		else
		{
			Vector3 position3 = this._bossObject.transform.position;
			// Within 0.05 of the target, the sweep ends. Otherwise, if the player is more than 2
			// units from the mouth and behind it relative to the direction of travel, the sweep is
			// cut short so the next one can head their way.
			if (Mathf.Abs(position3.x - position.x) <= 0.05f)
			{
				this.StartSlowDown();
			}
			else if (Mathf.Abs(position2.x - this.target.transform.position.x) > 2f)
			{
				if (Mathf.Sign(position2.x - this.target.transform.position.x) != Mathf.Sign(this._bossObject.transform.position.x - position.x))
				{
					this.StartSlowDown();
				}
			}
		}
	}

	private void StartSlowDown()
	{
		this.stage = TiranoStateFireBreath.Stage.SlowDown;
		this._time = 0f;
		Vector2 position = this._bossObject.transform.position;
		position.x = this.targetX;
		this.slowDownTarget = this._bossObject.transform.position;
		// Sets a point half a unit beyond the current x, in the direction of travel toward
		// targetX.
		this.slowDownTarget.x += Mathf.Sign(position.x - this._bossObject.transform.position.x) * 0.5f;
	}

	private void UpdateSlowDown()
	{
		// The factor _time / 2 grows from 0, so the boss eases into the overshoot point and
		// reaches it by 2 s at the latest, when the factor hits 1.
		this._bossObject.transform.position = Vector2.Lerp(this._bossObject.transform.position, this.slowDownTarget, this._time / 2f);
		if (Mathf.Abs(this._bossObject.transform.position.x - this.slowDownTarget.x) <= 0.01f)
		{
			this.MidwayPause();
		}
	}

	private void MidwayPause()
	{
		this.stage = TiranoStateFireBreath.Stage.MidwayPause;
		this.sweepCount++;
		// The next sweep starts through a zero-delay timer. Until it fires, the stage stays
		// MidwayPause, which Update does not dispatch, though the sine bob keeps running.
		this.CreateTimer(0f, new System.Action(() => {
			this.StartSweepScreen();
		}));
	}

	private void StartMoveHome()
	{
		this._time = 0f;
		this.stage = TiranoStateFireBreath.Stage.MoveHome;
	}

	private void UpdateMoveHome()
	{
		Vector2 position = this._bossObject.transform.position;
		position.x = this.homeX;
		// The SmoothStep factor reaches 1 once _time equals moveHomeDuration.
		this._bossObject.transform.position = Vector2.Lerp(this._bossObject.transform.position, position, Mathf.SmoothStep(0f, 1f, this._time / this.moveHomeDuration));
		if (Mathf.Abs(this._bossObject.transform.position.x - position.x) <= 0.05f)
		{
			this._bossObject.transform.position = position;
			(this._vfxHelper as TiranoVfx).StopFireBreath();
			this._theBossEntity.transform.position = this.startPosition;
			this.ChangeToIdle();
		}
	}

	private void StartEndSweep()
	{
		this.stage = TiranoStateFireBreath.Stage.EndSweep;
		this._time = 0f;
		// Eases back to the y saved on enable over 1 s. EndSweep's timer fires at that same 1 s,
		// snaps the y and goes idle.
		this.verticalStep.StartSmoothStep(this._bossObject.transform.position.y, this.startPosition.y, 1f);
		(this._vfxHelper as TiranoVfx).StopSplash();
		(this._vfxHelper as TiranoVfx).StopFireBreath();
		(this._theBossEntity as TiranoEnemy).EndFireSfx();
		this.CreateTimer(1f, new System.Action(() => {
			this.EndSweep();
		}));
	}

	private void UpdateEndSweep()
	{
		this._bossObject.transform.setY(this.verticalStep.Update());
	}

	private void EndSweep()
	{
		this._theBossEntity.transform.setY(this.startPosition.y);
		this.ChangeToIdle();
	}

	private void UpdateSineWave()
	{
		if (!base.enabled)
		{
			return;
		}
		if (this.stage <= TiranoStateFireBreath.Stage.Start)
		{
			return;
		}
		Vector2 position = this._theBossEntity.transform.position;
		// With amplitude 2, y swings ±2 around the start and is raised by 1 - 0.2 = 0.8, giving a
		// range of startY - 1.2 to startY + 2.8. A frequency of 2 gives a period of π, about 3.14
		// s.
		position.y = this.startPosition.y + this.waveAmplitude * Mathf.Sin(this.breathTime * this.waveFrequency);
		position.y = position.y + (this.waveAmplitude / 2f + this.breathYOffset);
		this._theBossEntity.transform.position = position;
		float d = (2.3f - position.y) / 3f * 0.1f + 0.95f;
		Vector3 localScale = Vector3.one;
		localScale.x = d;
		localScale.y = d;
	}
}
