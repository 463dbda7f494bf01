/*
 * Runs a charge-and-jump attack as a stage machine advanced by Update and timers. The boss winds
 * up, dashes from its current anchor to anchorCenter, eases to a stop, then crouches for half a
 * second. It jumps back along a parabola to the anchor it left from, firing a three-bullet spread
 * once, and lands, handing control back to idle after 0.25 s. originNode holds the departure
 * anchor for the return jump. During a shot pause the boss rigidbody is kinematic and the jump arc
 * is frozen.
 */
using UnityEngine;

public class TAmazonaStateChargeShoot : BossState
{
	public GameObject bullet;

	enum Stage
	{
		ChargeAntic,
		Charge,
		SlowDown,
		Slice,
		JumpLoad,
		JumpLaunch,
		Jump,
		Land
	}

	TAmazonaEnemy amazona;
	public float dashSpeed = 10.0f;
	public float shotSpeed = 10.0f;
	public float jumpHorizontalSpeed = 10.0f;
	public float jumpAcceleration = -20.0f;
	Vector2 jumpStartPosition;
	/// <summary>
	/// Set once in StartJumpLoad: duration is horizontal distance over jumpHorizontalSpeed, and the
	/// initial vertical speed makes the arc return to its starting height at that duration.
	/// </summary>
	float jumpDuration;
	float jumpInitialVelocity;
	float jumpTime;
	Stage stage;
	GameObject originNode;
	bool hasShot;
	/// <summary>
	/// True for 0.2 s after each volley; UpdateJump returns early while it is set.
	/// </summary>
	bool isHalted;
	/// <summary>
	/// Ground height recorded at takeoff and restored on landing.
	/// </summary>
	float originY;

    protected override void Awake()
    {
        base.Awake();
        amazona = _theBossEntity as TAmazonaEnemy;
    }

    protected override void Update()
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
			return;

		base.Update();
		switch (stage) {
		case Stage.Charge:
			UpdateCharge();
			break;
		case Stage.SlowDown:
			UpdateSlowDown();
			break;
		case Stage.Jump:
			UpdateJump();
			break;
		case Stage.Land:
			break;
		}
	}

    void OnEnable()
    {
        _time = 0;
        // Starts unhalted so UpdateJump runs from the first jump frame.
        isHalted = false;
        StartChargeAntic();
    }

	void StartChargeAntic() {
		stage = Stage.ChargeAntic;
		_animator.SetTrigger("OnDashAntic");
		(_vfxHelper as AmazonaVfx).StartDashAntic();
		CreateTimer(0.55f, () => { StartCharge(); });
	}

    void StartCharge() {
        _time = 0;
        // Process targets and velocities
        originNode = amazona.startAnchor;
        amazona.target = amazona.anchorCenter;

        _animator.SetTrigger("OnDash");

        stage = Stage.Charge;
		(_vfxHelper as AmazonaVfx).StartDashTrail();
		AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);
		GameCamera.instance.ShakeScreen(0.2f, 1);
    }

    void UpdateCharge() {
        Vector2 position = _bossObject.transform.position;
        position.x += Mathf.Sign(amazona.target.transform.position.x - _bossObject.transform.position.x) * dashSpeed * Time.deltaTime;
        _mover.SetPosition(position);

        if (Mathf.Abs(amazona.target.transform.position.x - _bossObject.transform.position.x) <= 0.2f) {
            StartSlowDown();
        }
    }

    void StartSlowDown() {
        _time = 0;
        _animator.SetTrigger("OnGround");
        stage = Stage.SlowDown;
		(_vfxHelper as AmazonaVfx).StopDashTrail();
		(_vfxHelper as AmazonaVfx).StartDashSkid();
		GameCamera.instance.ShakeScreen(0.2f, 1);
	}

    void UpdateSlowDown() {
        Vector2 position = _bossObject.transform.position;
        position.x = Mathf.Lerp(_bossObject.transform.position.x, amazona.target.transform.position.x, _time);
        // Prevent overshooting
        _mover.SetPosition(position);

        // Needs both arrival within 0.01 units and _time of at least 0.5 since StartSlowDown reset
        // it, so the jump cannot begin the moment the skid starts.
        if (Mathf.Abs(amazona.target.transform.position.x - _bossObject.transform.position.x) <= 0.01f && _time >= 0.5f) {
			_bossObject.transform.setX(amazona.target.transform.position.x);
            StartJumpLoad();
        }
    }

    void DoShot()
    {
        // Spread in degrees added to and subtracted from the aimed direction for the two side
        // bullets.
        float angleAdition = 20;
        Vector3 fromPos = (_theBossEntity as TAmazonaEnemy).projectileSpawnPoint.transform.position;

        GameObject player = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position).gameObject;
        // Aims 1.5 units above the furthest player's position.
        Vector3 playerPos = player.transform.position + new Vector3(0, 1.5f, 0);
        Vector3 dir = (playerPos - fromPos).normalized;

        // Limit the angle of the shot
        dir = (_theBossEntity as TAmazonaEnemy).LimitShotAngle(dir); 

        GameObject shot = GameObject.Instantiate(bullet, fromPos, Quaternion.identity) as GameObject;
        shot.rigidbody2D.velocity = dir * shotSpeed;

        // Add add angle to center
        shot = GameObject.Instantiate(bullet, fromPos, Quaternion.identity) as GameObject;
        float rad = Mathf.Atan2(dir.y, dir.x);
        // Converts the aim to degrees and adds the spread; rotating Vector3.right by that angle
        // about z gives the side direction, e.g. an aim of 0 degrees yields bullets at 0, 20 and
        // -20 degrees.
        rad = rad * Mathf.Rad2Deg + angleAdition;
        Quaternion rotation = Quaternion.AngleAxis(rad, Vector3.forward);
        Vector3 newDir = rotation * Vector3.right;
        shot.rigidbody2D.velocity = newDir * shotSpeed;

        // Add reduce angle to center
        shot = GameObject.Instantiate(bullet, fromPos, Quaternion.identity) as GameObject;
        rad = Mathf.Atan2(dir.y, dir.x);
        rad = rad * Mathf.Rad2Deg - angleAdition;
        rotation = Quaternion.AngleAxis(rad, Vector3.forward);
        newDir = rotation * Vector3.right;
        shot.rigidbody2D.velocity = newDir * shotSpeed;

        (_vfxHelper as AmazonaVfx).StartBulletFire(fromPos);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);
        PauseShot();
    }

    void PauseShot() {
        CreateTimer(0.2f, () => { UnPauseShot(); });
        _theBossEntity.gameObject.rigidbody2D.isKinematic = true;
        isHalted = true;
    }

	void UnPauseShot() {
		_theBossEntity.gameObject.rigidbody2D.isKinematic = false;
		isHalted = false;
	}

    void StartJumpLoad()
    {
        amazona.target = originNode;

        _animator.SetTrigger("OnJump");

        stage = Stage.JumpLoad;
        jumpStartPosition = _bossObject.transform.position;
        jumpDuration = Mathf.Abs(amazona.target.transform.position.x - jumpStartPosition.x) / jumpHorizontalSpeed;
        // Reduces to -0.5 * jumpAcceleration * jumpDuration; e.g. a 5-unit gap at speed 10 gives
        // 0.5 s and, with acceleration -20, an initial speed of 5, so height 5t - 10t² peaks at t
        // = 0.25 and returns to zero at t = 0.5.
        jumpInitialVelocity = -0.5f * jumpAcceleration * jumpDuration * jumpDuration / jumpDuration;
        CreateTimer(0.5f, () => { StartJumpLaunch(); });
    }

    void StartJumpLaunch() {
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
		(_vfxHelper as AmazonaVfx).StartJump();
		AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);
		StartJump();
    }

    void StartJump()
    {
        _time = 0;
        jumpTime = 0;
        stage = Stage.Jump;
		originY = _bossObject.transform.position.y;
		hasShot = false;
        _animator.SetTrigger("OnShoot");
		GameCamera.instance.ShakeScreen(0.2f, 2);
	}

	void UpdateJump()
	{
        // Skipping the frame also holds jumpTime, so the arc resumes from the same point after
        // UnPauseShot.
        if (isHalted) {
            return;
        }

        jumpTime += Time.deltaTime;
		Vector2 position = _bossObject.transform.position;
		position.x += Mathf.Sign(amazona.target.transform.position.x - _bossObject.transform.position.x) * jumpHorizontalSpeed * Time.deltaTime;
        // Height is the closed-form projectile formula of jumpTime, so it does not accumulate
        // per-frame error.
        position.y = jumpStartPosition.y + jumpInitialVelocity * jumpTime + 0.5f * jumpAcceleration * jumpTime * jumpTime;
		_mover.SetPosition(position);

        // Vertical speed at this moment, positive while rising, fed to the animator.
        float velocity = jumpInitialVelocity + jumpAcceleration * jumpTime;
        _animator.SetFloat("JumpVelocity", velocity);

		// Shoot at half of the jump
        if (!hasShot && (_theBossEntity as TAmazonaEnemy).allowShooting)
        {
            hasShot = true;
            DoShot();
        }

        // The 0.1 s guard ignores ground contact at takeoff, when the boss is still at its
        // starting height.
        if (_mover.TouchingGround && jumpTime > 0.1f) {
            // Reset position
            Vector2 originalPosition = amazona.target.transform.position;
            originalPosition.y = originY;
            _bossObject.transform.position = originalPosition;

            // Process state change
            amazona.startAnchor = amazona.target;

            StartLand();
        }
    }

    void StartLand()
    {
        _animator.SetTrigger("OnGround");
        stage = Stage.Land;
		(_vfxHelper as AmazonaVfx).StartJumpLand();
		AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);
		CreateTimer(0.25f, () => { ChangeToIdle(); });
		GameCamera.instance.ShakeScreen(0.2f, 2);
	}
}
