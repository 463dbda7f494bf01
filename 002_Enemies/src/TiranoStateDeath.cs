/*
 * Plays the boss death. First comes a reaction with animation, sound, a screen shake and a music
 * fade. After 3 s the boss sinks to y = -10 on an 8-second smooth step, and 2 s after it arrives
 * the boss's FinishDeath runs. At 0.5 s the death effect starts and the camera's grayscale ratio
 * is forced to 0 and locked.
 */
using System;
using UnityEngine;

public class TiranoStateDeath : BossState
{
	private enum Stage
	{
		Reaction,
		Descend
	}
	private TiranoStateDeath.Stage stage;
	private Vector3 startPosition;
	private Vector3 targetPosition;
	/// <summary>
	/// Set once the boss arrives, so the 2-second finishing timer is created only once. Nothing
	/// here clears it.
	/// </summary>
	private bool descendFinished;
	private SmoothStep descendStep;

	protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
		{
			return;
		}
		base.Update();
		TiranoStateDeath.Stage stage = this.stage;
		if (stage == TiranoStateDeath.Stage.Descend)
		{
			this.UpdateDescend();
		}
	}

	private void OnEnable()
	{
		this.StartReaction();
	}

	private void StartReaction()
	{
		this.stage = TiranoStateDeath.Stage.Reaction;
		this._animator.SetTrigger("DeathTrigger");
		this.CreateTimer(3f, new System.Action(() =>{
			this.StartDescend();
		}));
		this.CreateTimer(0.5f, new System.Action(() =>{
			this.StartVfx();
		}));
		SoundPlayer.PlaySound("Boss_Tirano_death");
		GameCamera.instance.ShakeScreen(1f, 30f);
		if (MusicPlayer.GetMusic() != null)
		{
			MusicPlayer.GetMusic().GetComponent<MusicFader>().FadeOut(1f, true);
		}
	}

	private void StartVfx()
	{
		Vector2 a = this._theBossEntity.transform.position;
		a.x -= 1.25f;
		// x sits 1.25 left of the boss, but y is a fixed 1.25 whatever the boss's height.
		a.y = 1.25f;
		(this._vfxHelper as TiranoVfx).StartDeath(a);
		GameObject.Find("Game Camera").GetComponent<TiranoCamera>().ForceRatio(0f);
	}

	private void StartDescend()
	{
		this.stage = TiranoStateDeath.Stage.Descend;
		// Start and target both copy the current position, so the descent changes only y.
		this.startPosition = (this.targetPosition = this._bossObject.transform.position);
		this.targetPosition.y = -10f;
		this._time = 0f;
		(this._theBossEntity as TiranoEnemy).SortBack();
		GameCamera.instance.ShakeScreen(6f, 20f);
		this.descendStep = new SmoothStep();
		this.descendStep.StartSmoothStep(this.startPosition.y, this.targetPosition.y, 8f);
		this.CreateTimer(5f, new System.Action(() => {
			(this._vfxHelper as TiranoVfx).StopDeath();
		}));
	}

	private void UpdateDescend()
	{
		if (this.descendFinished)
		{
			return;
		}
		float y = this.descendStep.Update();
		this._bossObject.transform.setY(y);
		// Only y moves, so this distance is just the y gap to -10.
		if (Vector3.Distance(this._bossObject.transform.position, this.targetPosition) <= 0.1f)
		{
			this.descendFinished = true;
			this._bossObject.transform.position = this.targetPosition;
			this.CreateTimer(2f, new System.Action(() => {
				this.FinishDeath();
			}));
		}
	}

	private void FinishDeath()
	{
		(this._theBossEntity as TiranoEnemy).FinishDeath();
	}
}
