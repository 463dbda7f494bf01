/*
 * Plays the boss's defeat. On enable it triggers the hit animation and hides the crystals object.
 * After 0.5 s it starts a 5 s wait that ends with the enemy's FinishDeath. Update returns early
 * while enemies are paused.
 */
using UnityEngine;

public class AmazonaStateDefeated : BossState {
    private AmazonaEnemy enemy;
	public GameObject crystals;

    protected override void Awake() {
        base.Awake();
        enemy = _theBossEntity as AmazonaEnemy;
    }
    
    private void OnEnable() {
        StartGetHit();
    }
    
    protected override void Update() {
        if ( PauseManager.IsPaused(PauseManager.EntityMask.Enemy) )
            return;
        base.Update();
	}
	
	private void StartGetHit() {
		_animator.SetTrigger("OnGetHit");
		crystals.SetActive( false );
		CreateTimer( 0.5f, () => {
			StartHurtIdle();
		});
	}

	private void StartHurtIdle() {
		CreateTimer( 5f, () => {
			FinishDeath();
		});
	}

	private void FinishDeath() {
		enemy.FinishDeath();
	}
	
	private enum Stage {
		GetHit,
		HurtIdle
	}
	
}
