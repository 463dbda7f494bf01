/*
 * Boss attack that walks toward the nearest player and then chomps. In WaitAttack the boss drifts
 * at 3 units/s, doubled at low health, until the player is within 2 units of the body center or 4
 * s pass. Attack then waits attackDuration before going idle, or the first time health is low,
 * before switching to the phase-two start state. OnEnable saves the starting y, and OnDisable
 * restores it and zeroes the velocity.
 */
using System;
using UnityEngine;

public class TiranoStateChomp : BossState
{
	private enum Stage
	{
		WaitAttack,
		Attack
	}
	/// <summary>
	/// Set only in Awake and when the switch happens, so the phase-two switch fires once per
	/// component lifetime, not once per attack.
	/// </summary>
	private bool phaseTwoStarted;
	private TiranoStateChomp.Stage stage;
	private float startY;

	public float attackDuration = 5f;
	public float jumpHeight;

	protected override void Awake()
	{
		base.Awake();
		this.phaseTwoStarted = false;
	}

	protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
		base.Update();
		switch (this.stage)
		{
		case TiranoStateChomp.Stage.WaitAttack:
			this.UpdateWaitAttack();
			break;
		case TiranoStateChomp.Stage.Attack:
			this.UpdateAttack();
			break;
		}
	}

	private void OnEnable()
	{
		this.startY = this._bossObject.transform.position.y;
		this.StartWaitAttack();
		this._animator.ResetTrigger("GetHitTrigger");
	}

	protected override void OnDisable()
	{
		if (this._bossObject != null)
		{
			this._bossObject.transform.setY(this.startY);
			this._bossObject.rigidbody2D.velocity = Vector2.zero;
		}
	}

	private void StartWaitAttack()
	{
		this.stage = TiranoStateChomp.Stage.WaitAttack;
		this._animator.SetTrigger("WalkTrigger");
		this._time = 0f;
		(this._vfxHelper as TiranoVfx).StartSplash();
	}

	private void UpdateWaitAttack()
	{
		GameObject gameObject = PlayerSpawner.GetClosestPlayer((this._theBossEntity as TiranoEnemy).bodyCenter.position).gameObject;
		Vector3 position = gameObject.transform.position;
		if (Mathf.Abs(position.x - (this._theBossEntity as TiranoEnemy).bodyCenter.position.x) <= 2f)
		{
			this.StartAttack();
		}
		this.DriftToPlayer();
		if (this._time >= 4f)
		{
			this.StartAttack();
		}
	}

	private void DriftToPlayer()
	{
		GameObject gameObject = PlayerSpawner.GetClosestPlayer(this._bossObject.transform.position).gameObject;
		// Mathf.Sign returns 1 for 0, so the speed is always ±3, and a player at exactly the same
		// x makes the boss walk right.
		float walkSpeed = 3f * Mathf.Sign(gameObject.transform.position.x - (this._theBossEntity as TiranoEnemy).bodyCenter.position.x);
		if ((this._theBossEntity as TiranoEnemy).LowHealth())
		{
			walkSpeed *= 2f;
		}
		if (this._bossObject.rigidbody2D)
		{
			this._bossObject.rigidbody2D.velocity = new Vector2(walkSpeed, 0f);
		}
	}

	private void StartAttack()
	{
		this.stage = TiranoStateChomp.Stage.Attack;
		this._time = 0f;
		this._animator.SetTrigger("ChompTrigger");
		SoundPlayer.PlaySound("Boss_Tirano_Chomp 1");
		float delay = 0.75f;
		// A state timer plays the second chomp sound 0.75 s after the first.
		this.CreateTimer(delay, new System.Action(() => {
			SoundPlayer.PlaySound("boss_tirano_chomp");
		}));
		(this._vfxHelper as TiranoVfx).StopSplash();
	}

	private void UpdateAttack()
	{
		// StartAttack reset _time, so this counts from the bite. With the default of 5, the boss
		// stays in Attack for 5 s.
		if (this._time >= this.attackDuration)
		{
			if ((this._theBossEntity as TiranoEnemy).LowHealth() && !this.phaseTwoStarted)
			{
				this._theBossEntity.ChangeState(TiranoStates.Phase2Start);
				this.phaseTwoStarted = true;
			}
			else
			{
				this.ChangeToIdle();
				this._animator.ResetTrigger("GetHitTrigger");
			}
		}
	}
}
