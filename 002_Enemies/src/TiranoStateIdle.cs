/*
 * Waits 2 s after enabling (1 s at low health), then picks the next attack from a four-step cycle:
 * fire spit, chomp, fire spit, then fire breath, or fire trace at low health.
 */
using UnityEngine;

public class TiranoStateIdle : BossState
{
	/// <summary>
	/// Starts at -1, so the first pick increments it to 0, fire spit. The value persists between
	/// visits, so the cycle resumes where it left off.
	/// </summary>
	private int attackIndex = -1;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
		base.Update();
		// Health is checked every frame, so the wait shortens right away if health drops while
		// idle.
		float seconds = (!(this._theBossEntity as TiranoEnemy).LowHealth()) ? 2f : 1f;
		if (this._time >= seconds)
		{
			this.ChooseNextState();
		}
	}

	private void OnEnable()
	{
		this._time = 0f;
		this._animator.SetTrigger("IdleTrigger");
	}

	protected override void OnDisable()
	{
		if (this._animator != null)
		{
			this._animator.ResetTrigger("IdleTrigger");
		}
	}

	private void ChooseNextState()
	{
		string stateName = TiranoStates.Idle;
		this.attackIndex++;
		if (this.attackIndex >= 4)
		{
			this.attackIndex = 0;
		}
		switch (this.attackIndex)
		{
		case 0:
			stateName = TiranoStates.FireSpit;
			break;
		case 1:
			stateName = TiranoStates.Chomp;
			break;
		case 2:
			stateName = TiranoStates.FireSpit;
			break;
		case 3:
			stateName = ((!(this._theBossEntity as TiranoEnemy).LowHealth()) ? TiranoStates.FireBreath : TiranoStates.FireTrace);
			break;
		}
		this._theBossEntity.ChangeState(stateName);
	}
}
