/*
 * Runs one boss attack as a chain of stages: a wind-up, a dash to the centre anchor, a skid onto
 * it, then a ballistic jump back to the anchor it started from, with one aimed shot in mid-air.
 * CreateTimer callbacks move the boss out of the untimed stages, and Update drives Charge,
 * SlowDown and Jump each frame. StartJumpLoad fixes the arc from the horizontal distance. A shot
 * freezes the arc briefly through the paused flag.
 */
using UnityEngine;

public class AmazonaStateChargeShoot : BossState {
    public GameObject bullet;
    public float bulletSpeed = 10f;
    public float chargeSpeed = 10f;
    public float jumpSpeed = 10f;
    public float jumpGravity = -20f;
    
    private AmazonaEnemy enemy;
    private Vector2 startPoint;
    private float startJumpTime;
    private Vector2 startShot;
    /// <summary>
    /// Anchor the boss stood on when the dash began; the jump goes back to it.
    /// </summary>
    private GameObject landPoint;
    
    private bool hasShot;
    private bool paused;
	private float jumpTime;
	private float startTime;

	private enum Stage {
		ChargeAntic,
		Charge,
		SlowDown,
		Slice,
		JumpLoad,
		JumpLaunch,
		Jump,
		Land
	}
	
	private Stage stage;
    
    protected override void Awake() {
        base.Awake();
        enemy = _theBossEntity as AmazonaEnemy;
    }
    
    protected override void Update() {
        // Returning early also stops base.Update, so the state's time does not advance while the
        // enemies are paused.
        if ( PauseManager.IsPaused(PauseManager.EntityMask.Enemy) )
            return;
		base.Update();
		
		switch ( stage ) {
			case ( Stage.Charge ):
				UpdateCharge();
				break;
			case ( Stage.SlowDown ):
				UpdateSlowDown();
				break;
			case ( Stage.Jump ):
				UpdateJump();
				break;
		}
	}
	
    
    private void OnEnable() {
        _time = 0f;
        paused = false;
        StartChargeAntic();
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
        landPoint = enemy.currentAnchor;
        enemy.nextAnchor = enemy.anchorCenter;
        _animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        ((AmazonaVfx)_vfxHelper).StartDashTrail();
        AmazonaSounds.PlaySound( AmazonaSounds.Actions.Dash );
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateCharge () {
        Vector2 pos = _bossObject.transform.position;
        // Moves a fixed chargeSpeed per second toward the anchor. At 10 per second and 60 frames
        // per second, each step is about 0.17, inside the 0.2 window that ends the dash.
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
        ((AmazonaVfx)_vfxHelper).StopDashTrail();
        ((AmazonaVfx)_vfxHelper).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }
    
    private void UpdateSlowDown() {
        Vector2 pos = _bossObject.transform.position;
        // Lerps from the current x with _time as the fraction, so the remaining gap shrinks faster
        // as _time grows and is gone once _time reaches 1.
        pos.x = Mathf.Lerp( _bossObject.transform.position.x, enemy.nextAnchor.transform.position.x, _time );
        _mover.SetPosition( pos );
        // Both a near-zero gap and at least half a second of skid are required before the boss
        // snaps exactly onto the anchor and starts the jump.
        if ( ( Mathf.Abs(enemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) <= 0.01f ) && ( _time >= 0.5f ) ) {
            _bossObject.transform.setX( enemy.nextAnchor.transform.position.x );
            StartJumpLoad();
        }
    }
    
    private void DoShot() {
        Vector3 position = enemy.projectileSpawnPoint.transform.position;
        var shot = Instantiate( bullet, position, Quaternion.identity) as GameObject;
        // Aims 1.5 units above the player furthest from the boss. LimitShotAngle then adjusts the
        // unit direction before it is scaled by bulletSpeed.
        Transform target = PlayerSpawner.GetFurthestPlayer( _bossObject.transform.position ).transform;
        Vector3 targetPosition = target.position + new Vector3( 0f, 1.5f, 0f );
        Vector3 headingPos = (targetPosition - shot.transform.position).normalized;
        headingPos = (_theBossEntity as AmazonaEnemy).LimitShotAngle( headingPos );
        shot.rigidbody2D.velocity = headingPos * bulletSpeed;
        ((AmazonaVfx)_vfxHelper).StartBulletFire( position );
        AmazonaSounds.PlaySound( AmazonaSounds.Actions.Shoot );
        PauseShot();
    }
    
    private void PauseShot () {
        CreateTimer( 0.2f, () => {
            UnPauseShot();
        });
        // The kinematic body plus the paused flag hold the boss in the air for 0.2 s, since
        // UpdateJump skips all movement while paused.
        enemy.gameObject.rigidbody2D.isKinematic = true;
        paused = true;
    }
    
    private void UnPauseShot () {
        enemy.gameObject.rigidbody2D.isKinematic = false;
        paused = false;
    }

    private void StartJumpLoad () {
       // Targets the anchor saved in StartCharge, so the boss ends where the attack began.
       enemy.nextAnchor = landPoint;
       _animator.SetTrigger("OnJump");
       stage = Stage.JumpLoad;
       startPoint = _bossObject.transform.position;
       // Flight time is horizontal distance over jumpSpeed, e.g. 10 units at 10 per second gives 1
       // s.
       jumpTime = Mathf.Abs( enemy.nextAnchor.transform.position.x - startPoint.x ) / jumpSpeed;
       // Initial vertical speed that returns y to its start at jumpTime. Solving v*T + 0.5*g*T² =
       // 0 gives v = -0.5*g*T. With T = 1 and g = -20 that is 10, peaking 2.5 units up at 0.5 s.
       startJumpTime = -0.5f * jumpGravity * jumpTime * jumpTime / jumpTime;
       CreateTimer(0.5f, () => {
           StartJumpLaunch();
       });
    }
    
    private void StartJumpLaunch () {
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        ((AmazonaVfx)_vfxHelper).StartJump();
        AmazonaSounds.PlaySound( AmazonaSounds.Actions.Jump );
        StartJump();
    }
    
    private void StartJump () {
        _time = 0f;
        startTime = 0f;
        stage = Stage.Jump;
        startShot = _bossObject.transform.position;
        hasShot = false;
        _animator.SetTrigger("OnShoot");
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }
    
    private void UpdateJump() {
        if ( paused )
            return;
		// startTime is the jump's own clock and only advances while not paused, so after a shot
		// the arc resumes where it stopped.
		startTime += Time.deltaTime;
        Vector2 velocity = _bossObject.transform.position;
        velocity.x = _bossObject.transform.position.x + Mathf.Sign(enemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) * jumpSpeed * Time.deltaTime;
        velocity.y = startPoint.y + startJumpTime * startTime + 0.5f * jumpGravity * startTime * startTime;
        _mover.SetPosition( velocity );
        float jumpVelocity = startJumpTime + jumpGravity * startTime;
        _animator.SetFloat( "JumpVelocity", jumpVelocity);
        // fireCheck is raised outside this state and cleared on entering idle; hasShot limits each
        // jump to one shot.
        if ( !hasShot && (_theBossEntity as AmazonaEnemy).fireCheck ) {
            hasShot = true;
            DoShot();
        }
        // The 0.1 s grace keeps the ground contact at take-off from ending the jump at once.
        if ( _mover.TouchingGround && startTime > 0.1f) {
            // Landing snaps to the anchor's x at the height where the jump began, and records that
            // anchor as current.
            Vector2 finalPos = enemy.nextAnchor.transform.position;
            finalPos.y = startShot.y;
            _bossObject.transform.position = finalPos;
            enemy.currentAnchor = enemy.nextAnchor;
            StartLand();
        }
    }
    
    private void StartLand () {
        _animator.SetTrigger("OnGround");
        stage = Stage.Land;
        ((AmazonaVfx)_vfxHelper).StartJumpLand();
        AmazonaSounds.PlaySound( AmazonaSounds.Actions.Land );
		CreateTimer( 0.25f, () => {
			ChangeToIdle();
		} );
		GameCamera.instance.ShakeScreen(0.2f, 2f);
	}
}
