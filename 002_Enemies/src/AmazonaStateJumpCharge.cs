using UnityEngine;

/// <summary>
/// Jumps to the bottom anchor, then dashes to the anchor opposite her starting one, the reverse
/// order of ChargeShoot.
/// </summary>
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
		enemy = model as AmazonaEnemy;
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
		time = 0f;
	    StartJumpLoad();
	}
	
    private void StartChargeAntic () {
        stage = Stage.ChargeAntic;
        animator.SetTrigger("OnDashAntic");
        ((AmazonaVfx)vfx).StartDashAntic();
        CreateTimer(0.55f, () => {
			StartCharge();
		});
    }
    
    private void StartCharge () {
        time = 0f;
        enemy.targetAnchor = landPoint;
        animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        ((AmazonaVfx)vfx).StartDashTrail();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Dash );
        GameCamera.Instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateCharge () {
        Vector2 pos = owner.transform.position;
        pos.x = owner.transform.position.x + Mathf.Sign(enemy.targetAnchor.transform.position.x - owner.transform.position.x) * chargeSpeed * Time.deltaTime;
        body.SetPosition( pos );
        if ( Mathf.Abs(enemy.targetAnchor.transform.position.x - owner.transform.position.x) <= 0.2f ) {
            StartSlowDown();
        }
    }
    
    private void StartSlowDown () {
        time = 0f;
        animator.SetTrigger("OnGround");
        stage = Stage.SlowDown;
		LookerBase looker = owner.GetComponent<LookerBase>();
		// She is turned to face the other way for the skid.
		int oppositeDir = looker.IsLookingLeft() ? 1 : -1;
		looker.SetLookDirection( oppositeDir );
        ((AmazonaVfx)vfx).StopDashTrail();
        ((AmazonaVfx)vfx).StartDashSkid();
        GameCamera.Instance.ShakeScreen(0.2f, 1f);
    }
    
    private void UpdateSlowDown() {
        Vector2 pos = owner.transform.position;
        pos.x = Mathf.Lerp( owner.transform.position.x, enemy.targetAnchor.transform.position.x, time );
        body.SetPosition( pos );
        // Unlike ChargeShoot there is no minimum skid time, and the check has a 0.05 margin.
        if ( Mathf.Abs(enemy.targetAnchor.transform.position.x - owner.transform.position.x) <= 0.05f ) {
	        owner.transform.setX( enemy.targetAnchor.transform.position.x );
	        enemy.currentAnchor = landPoint;
	        // Leaving SlowDown, so the idle timer is queued once.
	        stage = Stage.Land;
	        CreateTimer( 0.25f, () => {
				ChangeToIdle();
			});
		}
    }
    
	
	private void StartJumpLoad() {
		// The dash target is chosen before the jump target is set to the bottom anchor.
		landPoint = enemy.GetOppositeAnchor();
		enemy.targetAnchor = enemy.bottomAnchor;
		animator.SetTrigger("OnJump");
		stage = Stage.JumpLoad;
		startPoint = owner.transform.position;
       jumpTime = Mathf.Abs( enemy.targetAnchor.transform.position.x - startPoint.x ) / jumpSpeed;
       // Same launch-speed formula as ChargeShoot, equal to -0.5 * jumpGravity * jumpTime.
       startJumpTime = -0.5f * jumpGravity * jumpTime * jumpTime / jumpTime;
		CreateTimer(0.4f, () => {
			StartJumpLaunch();					
		});
	}
	
	private void StartJumpLaunch() {
		stage = Stage.JumpLaunch;
		animator.SetTrigger("OnJumpLaunch");
		((AmazonaVfx)vfx).StartJump();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Jump );
		StartJump();
	}
	
	private void StartJump() {
		time = 0f;
		stage = Stage.Jump;
        startShot = owner.transform.position;
		GameCamera.Instance.ShakeScreen(0.2f, 2f);
	}
	
	private void UpdateJump() {
		Vector2 velocity = owner.transform.position;
		velocity.x = owner.transform.position.x + Mathf.Sign(enemy.targetAnchor.transform.position.x - owner.transform.position.x) * jumpSpeed * Time.deltaTime;
		// This arc uses time from base.Update, which StartJump reset to 0, and it has no shot
		// pause.
		velocity.y = startPoint.y + startJumpTime * time + 0.5f * jumpGravity * time * time;
		body.SetPosition( velocity );
		float jumpVelocity = startJumpTime + jumpGravity * time;
		animator.SetFloat( "JumpVelocity", jumpVelocity);
		if ( body.onGround && time > 0.1f) {
			Vector2 finalPos = enemy.targetAnchor.transform.position;
			finalPos.y = startShot.y;
			owner.transform.position = finalPos;
			enemy.currentAnchor = enemy.targetAnchor;
			StartLand();
		}
	}
	
	private void StartLand() {
		animator.SetTrigger("OnGround");
		stage = Stage.Land;
		((AmazonaVfx)vfx).StartJumpLand();
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Land );
		CreateTimer( 0.25f, () => {
			StartChargeAntic();
		} );
		GameCamera.Instance.ShakeScreen(0.2f, 2f);
	}
	
	private void IdleAnim() {
		animator.SetTrigger("OnIdle");
	}

}
