/*
 * A jump straight up in place with one aimed shot. After a 0.5 s crouch, the boss rises with a
 * vertical velocity that falls linearly. It fires once fireCheck is raised and then holds still
 * for 0.4 s. It returns to idle 0.45 s after landing.
 */
using UnityEngine;

public class AmazonaStateJumpAttack : BossState {
    public float jumpSpeed = 3f;
    public float jumpGravity = 5f;
    public float bulletSpeed = 10f;
    
    public GameObject bullet;
	
	private bool hasShot;
	private bool paused;
	/// <summary>
	/// Jump clock that stops during the shot pause, so velocity resumes from the same value.
	/// </summary>
	private float startTime;
	
	private enum Stage {
		JumpLoad,
		JumpLaunch,
		Jump,
		Land
	}
	
	private Stage stage;

	protected override void Update() {
        if ( PauseManager.IsPaused(PauseManager.EntityMask.Enemy) )
            return;
		base.Update();
		
		switch ( stage ) {
			case ( Stage.Jump ):
				UpdateJump();
				break;
		}
		
	}
	
	private void OnEnable() {
		StartJumpLoad();
		paused = false;
	}
	
	private void StartJumpLoad() {
		_animator.SetTrigger("OnJump");
		stage = Stage.JumpLoad;
		CreateTimer(0.5f, () => {
			StartJumpLaunch();					
		});
	}
	
	private void StartJumpLaunch() {
		stage = Stage.JumpLaunch;
		_animator.SetTrigger("OnJumpLaunch");
		StartJump();
	}
	
	private void StartJump() {
		stage = Stage.Jump;
		_time = 0f;
		startTime = 0f;
		hasShot = false;
		((AmazonaVfx)_vfxHelper).StartJump();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Jump );
		_animator.SetTrigger("OnShoot");
		GameCamera.instance.ShakeScreen(0.2f, 2f);
	}
	
	private void UpdateJump() {
		if ( paused )
			return;
		startTime += Time.deltaTime;
		Vector2 speed = Vector2.zero;
		// Velocity falls by jumpGravity each second. With 3 and 5 it starts at 3, reaches 0 at 0.6
		// s and turns negative after that.
		speed.y = jumpSpeed - startTime * jumpGravity;
		_mover.useVelocity = true;
		_mover.SetVelocity( speed );
		_animator.SetFloat( "JumpVelocity", speed.y);
		if ( !hasShot && (_theBossEntity as AmazonaEnemy).fireCheck ) {
			hasShot = true;
			Vector3 position = (_theBossEntity as AmazonaEnemy).projectileSpawnPoint.transform.position;
			var shot = Instantiate( bullet,
				position,
				Quaternion.identity) as GameObject;
			Transform target = PlayerSpawner.GetFurthestPlayer( _bossObject.transform.position ).transform;
			Vector3 targetPosition = target.position + new Vector3( 0f, 1.5f, 0f );
			Vector3 headingPos = (targetPosition - shot.transform.position).normalized;
			headingPos = (_theBossEntity as AmazonaEnemy).LimitShotAngle( headingPos );
	        shot.rigidbody2D.velocity = headingPos * bulletSpeed;
			((AmazonaVfx)_vfxHelper).StartBulletFire( position );
			AmazonaSounds.PlaySound( AmazonaSounds.Actions.Shoot );
			PauseShot();
		}
		// Requiring downward speed keeps the ground contact at take-off from ending the jump.
		if ( _mover.TouchingGround && speed.y < 0f) {
			StartLand();
		}
	}
	
	private void PauseShot () {
        CreateTimer( 0.4f, () => {
            UnPauseShot();
        });
        // A kinematic body is not moved by gravity or forces, and UpdateJump returns early while
        // paused, so the boss hangs until the timer clears the pause.
        _theBossEntity.gameObject.rigidbody2D.isKinematic = true;
        paused = true;
    }
    
    private void UnPauseShot () {
        _theBossEntity.gameObject.rigidbody2D.isKinematic = false;
        paused = false;
    }
	
	private void StartLand() {
		stage = Stage.Land;
		_animator.SetTrigger("OnGround");
		((AmazonaVfx)_vfxHelper).StartJumpLand();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Land );
		CreateTimer( 0.45f, () => {
			ChangeToIdle();
		} );
		GameCamera.instance.ShakeScreen(0.2f, 2f);
	}
}
