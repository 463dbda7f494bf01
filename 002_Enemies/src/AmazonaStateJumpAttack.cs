using UnityEngine;

/// <summary>
/// Jumps straight up in place under velocity physics, fires one shot at the farthest player, and
/// lands.
/// </summary>
public class AmazonaStateJumpAttack : BossState {
    public float jumpSpeed = 3f;
    public float jumpGravity = 5f;
    public float bulletSpeed = 10f;
    
    public GameObject bullet;
	
	private bool hasShot;
	private bool paused;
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
		// paused is cleared after StartJumpLoad, which is fine because the jump only starts later
		// from a timer.
		paused = false;
	}
	
	private void StartJumpLoad() {
		animator.SetTrigger("OnJump");
		stage = Stage.JumpLoad;
		CreateTimer(0.5f, () => {
			StartJumpLaunch();					
		});
	}
	
	private void StartJumpLaunch() {
		stage = Stage.JumpLaunch;
		animator.SetTrigger("OnJumpLaunch");
		StartJump();
	}
	
	private void StartJump() {
		stage = Stage.Jump;
		time = 0f;
		startTime = 0f;
		hasShot = false;
		((AmazonaVfx)vfx).StartJump();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Jump );
		animator.SetTrigger("OnShoot");
		GameCamera.Instance.ShakeScreen(0.2f, 2f);
	}
	
	private void UpdateJump() {
		if ( paused )
			return;
		startTime += Time.deltaTime;
		// Only vertical velocity is set; x is always zero, so she rises and falls in place.
		Vector2 speed = Vector2.zero;
		// Speed falls in a straight line from jumpSpeed, so with 3 and 5 she turns to fall after
		// 0.6 s.
		speed.y = jumpSpeed - startTime * jumpGravity;
		body.useVelocity = true;
		body.SetVelocity( speed );
		animator.SetFloat( "JumpVelocity", speed.y);
		if ( !hasShot && (model as AmazonaEnemy).shoot ) {
			hasShot = true;
			Vector3 position = (model as AmazonaEnemy).firePoint.transform.position;
			var shot = Instantiate( bullet,
				position,
				Quaternion.identity) as GameObject;
			Transform target = PlayerSpawner.GetFurthestPlayer( owner.transform.position ).transform;
			Vector3 targetPosition = target.position + new Vector3( 0f, 1.5f, 0f );
			Vector3 headingPos = (targetPosition - shot.transform.position).normalized;
			headingPos = (model as AmazonaEnemy).LimitShotAngle( headingPos );
	        shot.rigidbody2D.velocity = headingPos * bulletSpeed;
			((AmazonaVfx)vfx).StartBulletFire( position );
			AmazonaSounds.PlaySound( AmazonaSounds.Actions.Shoot );
			PauseShot();
		}
		// Landing only counts once she is falling, so the take-off frame on the ground is not
		// mistaken for a landing.
		if ( body.onGround && speed.y < 0f) {
			StartLand();
		}
	}
	
	private void PauseShot () {
        // This pause lasts 0.4 s, twice the one in ChargeShoot.
        CreateTimer( 0.4f, () => {
            UnPauseShot();
        });
        model.gameObject.rigidbody2D.isKinematic = true;
        paused = true;
    }
    
    private void UnPauseShot () {
        model.gameObject.rigidbody2D.isKinematic = false;
        paused = false;
    }
	
	private void StartLand() {
		stage = Stage.Land;
		animator.SetTrigger("OnGround");
		((AmazonaVfx)vfx).StartJumpLand();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Land );
		CreateTimer( 0.45f, () => {
			ChangeToIdle();
		} );
		GameCamera.Instance.ShakeScreen(0.2f, 2f);
	}
}
