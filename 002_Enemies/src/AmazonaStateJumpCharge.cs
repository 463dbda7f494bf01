/*
 * A two-part attack that crosses the arena. The boss jumps in a ballistic arc to the centre anchor
 * and lands, winds up, then dashes on to landPoint. It turns around as it skids to a stop there,
 * then returns to idle. Timers link the untimed stages, and Update drives Jump, Charge and
 * SlowDown. landPoint is fixed when the jump loads and serves as both the dash target and the
 * anchor recorded at the end.
 */
using UnityEngine;

public class AmazonaStateJumpCharge : BossState {
    public float chargeSpeed = 10f;
    public float jumpSpeed = 10f;
    public float jumpGravity = -20f;
    
    private AmazonaEnemy enemy;
    private Vector2 startShot;
    private float jumpTime;
	private float startJumpTime;
    private Vector2 startPoint;
    private GameObject landPoint;
    
    private enum Stage {
		JumpLoad,
		JumpLaunch,
		Jump,
		Land,
		ChargeAntic,
		Charge,
		SlowDown
    }
	
	private Stage stage;

	protected override void Awake() {
		base.Awake();
		enemy = _theBossEntity as AmazonaEnemy;
	}

    protected override void Update() {
        if ( PauseManager.IsPaused(PauseManager.EntityMask.Enemy) )
            return;
		base.Update();
		switch ( stage ) {
			case ( Stage.Jump ):
				UpdateJump();
				break;
			case ( Stage.Charge ):
				UpdateCharge();
				break;
			case ( Stage.SlowDown ):
				UpdateSlowDown();
				break;
		}
	}
	
	private void OnEnable() {
		_time = 0f;
	    StartJumpLoad();
	}
	
    private void StartChargeAntic () {
        stage = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        ((AmazonaVfx)_vfxHelper).StartDashAntic();
        CreateTimer(0.55f, () => {
			StartCharge();
		});
    }
    
    private void StartCharge () {
        _time = 0f;
        enemy.nextAnchor = landPoint;
        _animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        ((AmazonaVfx)_vfxHelper).StartDashTrail();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Dash );
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateCharge () {
        Vector2 pos = _bossObject.transform.position;
        // Steps chargeSpeed per second toward landPoint until within 0.2, about one frame's travel
        // at 10 per second and 60 frames per second.
        pos.x = _bossObject.transform.position.x + Mathf.Sign(enemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) * chargeSpeed * Time.deltaTime;
        _mover.SetPosition( pos );
        if ( Mathf.Abs(enemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) <= 0.2f ) {
            StartSlowDown();
        }
    }
    
    private void StartSlowDown () {
        _time = 0f;
        _animator.SetTrigger("OnGround");
        stage = Stage.SlowDown;
		LookerBase looker = _bossObject.GetComponent<LookerBase>();
		// Reverses the current facing, so after dashing one way the boss ends up facing back the
		// way it came.
		int oppositeDir = looker.IsLookingLeft() ? 1 : -1;
		looker.SetLookDirection( oppositeDir );
        ((AmazonaVfx)_vfxHelper).StopDashTrail();
        ((AmazonaVfx)_vfxHelper).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }
    
    private void UpdateSlowDown() {
        Vector2 pos = _bossObject.transform.position;
        // With _time as the lerp fraction the gap closes faster each frame and is gone once _time
        // reaches 1. Unlike ChargeShoot, there is no minimum skid time here.
        pos.x = Mathf.Lerp( _bossObject.transform.position.x, enemy.nextAnchor.transform.position.x, _time );
        _mover.SetPosition( pos );
        if ( Mathf.Abs(enemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) <= 0.05f ) {
	        _bossObject.transform.setX( enemy.nextAnchor.transform.position.x );
	        // Recording the dash target as the current anchor lets idle's facing check see the new
	        // side.
	        enemy.currentAnchor = landPoint;
	        // Leaving SlowDown, so the idle timer is queued once.
	        stage = Stage.Land;
	        CreateTimer( 0.25f, () => {
				ChangeToIdle();
			});
		}
    }
    
	
	private void StartJumpLoad() {
		// Saved now as the target of the dash in the second half.
		landPoint = enemy.GetOppositeAnchor();
		enemy.nextAnchor = enemy.anchorCenter;
		_animator.SetTrigger("OnJump");
		stage = Stage.JumpLoad;
		startPoint = _bossObject.transform.position;
       jumpTime = Mathf.Abs( enemy.nextAnchor.transform.position.x - startPoint.x ) / jumpSpeed;
       // Same take-off speed as ChargeShoot: -0.5 * g * T. With 10 units to the centre, jumpSpeed
       // 10 and g -20, the boss leaves at 10 per second and lands 1 s later.
       startJumpTime = -0.5f * jumpGravity * jumpTime * jumpTime / jumpTime;
		CreateTimer(0.4f, () => {
			StartJumpLaunch();					
		});
	}
	
	private void StartJumpLaunch() {
		stage = Stage.JumpLaunch;
		_animator.SetTrigger("OnJumpLaunch");
		((AmazonaVfx)_vfxHelper).StartJump();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Jump );
		StartJump();
	}
	
	private void StartJump() {
		_time = 0f;
		stage = Stage.Jump;
        startShot = _bossObject.transform.position;
		GameCamera.instance.ShakeScreen(0.2f, 2f);
	}
	
	private void UpdateJump() {
		Vector2 velocity = _bossObject.transform.position;
		velocity.x = _bossObject.transform.position.x + Mathf.Sign(enemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) * jumpSpeed * Time.deltaTime;
		// This arc runs on _time, which StartJump resets, and never pauses since this attack fires
		// no shot.
		velocity.y = startPoint.y + startJumpTime * _time + 0.5f * jumpGravity * _time * _time;
		_mover.SetPosition( velocity );
		float jumpVelocity = startJumpTime + jumpGravity * _time;
		_animator.SetFloat( "JumpVelocity", jumpVelocity);
		// The 0.1 s guard stops the take-off ground contact from counting as a landing. The boss
		// is then placed on the centre anchor at its starting height.
		if ( _mover.TouchingGround && _time > 0.1f) {
			Vector2 finalPos = enemy.nextAnchor.transform.position;
			finalPos.y = startShot.y;
			_bossObject.transform.position = finalPos;
			enemy.currentAnchor = enemy.nextAnchor;
			StartLand();
		}
	}
	
	private void StartLand() {
		_animator.SetTrigger("OnGround");
		stage = Stage.Land;
		((AmazonaVfx)_vfxHelper).StartJumpLand();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Land );
		CreateTimer( 0.25f, () => {
			StartChargeAntic();
		} );
		GameCamera.instance.ShakeScreen(0.2f, 2f);
	}
	
	private void IdleAnim() {
		_animator.SetTrigger("OnIdle");
	}

}
