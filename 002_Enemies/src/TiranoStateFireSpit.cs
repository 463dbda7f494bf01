/*
 * Fire-spit attack. This state only plays its animation and sound, then goes idle after 6 s, or 3
 * s at low health.
 */
using System;
using UnityEngine;

public class TiranoStateFireSpit : BossState
{
	protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
		base.Update();
	}

	private void OnEnable()
	{
		float seconds = (!(this._theBossEntity as TiranoEnemy).LowHealth()) ? 6f : 3f;
		this._animator.SetTrigger("FireSpitTrigger");
		this.CreateTimer(seconds, new System.Action(() => {
			this.ChangeToIdle();
		}));
		SoundPlayer.PlaySound("Boss_Tirano_Spitfire");
	}
}
