/*
 * Holds the boss idle for idleTimeLimit seconds, then picks the next attack and changes state.
 * Choices rotate through three slots that persist across visits. Slot 0 always jumps; slots 1 and
 * 2 each pick one of two attacks at even odds.
 */
using UnityEngine;

public class AmazonaStateIdle : BossState {
    public float idleTimeLimit = 0.6f;
	
	private int attackOption;
	
    protected override void Update() {
        if ( PauseManager.IsPaused(PauseManager.EntityMask.Enemy) )
            return;
		base.Update();
		
        if ( _time >= idleTimeLimit ) {
            string state = AmazonaStates.JumpAttack;
            switch ( attackOption ) {
                case ( 0 ):
                    state = AmazonaStates.JumpAttack;
                    break;
                case ( 1 ):
					// Random.Range with int bounds excludes the upper one, so this yields 0 or 1.
					if ( Random.Range( 0, 2 ) == 0 ) {
	                    state = AmazonaStates.SliceCharge;
					} else {
						state = AmazonaStates.ShootJump;
					}
                    break;
                case ( 2 ):
					if ( Random.Range( 0, 2 ) == 0 ) {
	                    state = AmazonaStates.ChargeShoot;
					} else {
						state = AmazonaStates.JumpCharge;
					}
                    break;
            }
            _theBossEntity.ChangeState( state );
            // Wraps 0, 1, 2, 0, so the next visit uses the following slot.
            attackOption = attackOption + 1 < 3 ? attackOption + 1 : 0;
        }
    }
	
	private void OnEnable() {
		_time = 0f;
		_mover.SetVelocity( Vector2.zero );
		_animator.SetTrigger("OnIdle");
		(_theBossEntity as AmazonaEnemy).fireCheck = false;
		CreateTimer( 0.1f, () => {
			SetLookDir();
		});
	}
	
	protected override void OnDisable() {
		if ( _animator != null )
			_animator.ResetTrigger("OnIdle");
	}
	
	private void SetLookDir() {
		LookerBase looker = _bossObject.GetComponent<LookerBase>();
		// Facing is set from the anchor: at the left anchor the boss looks right (1), anywhere
		// else left (-1).
		if ( (_theBossEntity as AmazonaEnemy).currentAnchor == (_theBossEntity as AmazonaEnemy).anchorLeft ) {
			looker.SetLookDirection( 1 );
		} else {
			looker.SetLookDirection( -1 );
		}
	}
}
