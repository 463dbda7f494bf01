/*
 * Transition into the boss's second phase. It plays the idle animation and a spark sound, roars
 * after 1 s with a shake and the damaged effect, then goes idle 3 s after the roar.
 */
using System;
using UnityEngine;

public class TiranoStatePhase2Start : BossState
{
	private void Start()
	{
	}

	protected override void Update()
	{
		base.Update();
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
	}

	private void OnEnable()
	{
		this._animator.SetTrigger("IdleTrigger");
		this.CreateTimer(1f, new System.Action(() => {
			this.Roar();
		}));
		(this._theBossEntity as TiranoEnemy).SparkSound();
	}

	private void Roar()
	{
		this._animator.SetTrigger("RoarTrigger");
		// Together with the 1 s before the roar, the boss spends about 4 s in this state.
		this.CreateTimer(3f, new System.Action(() => {
			this.ChangeToIdle();
		}));
		GameCamera.instance.ShakeScreen(1f, 30f);
		SoundPlayer.PlaySound("boss_tirano_roar");
		(this._vfxHelper as TiranoVfx).StartDamaged();
	}
}
