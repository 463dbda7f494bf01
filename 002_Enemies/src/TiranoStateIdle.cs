using UnityEngine;

public class TiranoStateIdle : BossState
{
	/// <summary>
	/// Starts at -1 so the first pick is index 0.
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
		// Waits 2 seconds between attacks, or 1 at low health.
		float seconds = (!(this.mp as TiranoEnemy).LowHealth()) ? 2f : 1f;
		if (this.mn >= seconds)
		{
			this.ChooseNextState();
		}
	}

	private void OnEnable()
	{
		this.mn = 0f;
		this.mq.SetTrigger("IdleTrigger");
	}

	protected override void OnDisable()
	{
		if (this.mq != null)
		{
			this.mq.ResetTrigger("IdleTrigger");
		}
	}

	private void ChooseNextState()
	{
		string stateName = TiranoStates.ur;
		this.attackIndex++;
		if (this.attackIndex >= 4)
		{
			this.attackIndex = 0;
		}
		// Cycles through four attacks; the fourth slot switches state at low health.
		switch (this.attackIndex)
		{
		case 0:
			stateName = TiranoStates.ࡑ;
			break;
		case 1:
			stateName = TiranoStates.ut;
			break;
		case 2:
			stateName = TiranoStates.ࡑ;
			break;
		case 3:
			stateName = ((!(this.mp as TiranoEnemy).LowHealth()) ? TiranoStates.us : TiranoStates.ࢶ);
			break;
		}
		this.mp.ChangeState(stateName);
	}
}
