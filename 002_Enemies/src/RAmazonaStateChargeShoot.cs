/*
 * Runs a dash-then-jump attack as a chain of stages, each begun by a Start method and advanced
 * either per frame by Update or by timers. After a 0.55 second wind-up she dashes to the center
 * anchor and skids to a stop. She then jumps back to the anchor she held when the dash began. In
 * mid-air, once the AllowShot animation event sets allowShot, she fires a three-bullet spread and
 * freezes for 0.2 seconds. Landing snaps her onto the target anchor, makes it her destination and
 * returns her to Idle after 0.25 seconds.
 */
using UnityEngine;

public class RAmazonaStateChargeShoot : BossState
{
    private RAmazonaEnemy enemy;
    private Vector2 startPos;
    private Stage stage;
    /// <summary>
    /// Used as the bullet speed in DoShot, not for the dash.
    /// </summary>
    public float dashSpeed = 10f;
    /// <summary>
    /// Used as the dash speed in UpdateCharge.
    /// </summary>
    public float jumpSpeed = 10f;
    public float jumpHorizontalSpeed = 10f;
    public float jumpGravitySpeed = -20f;
    public GameObject shotPrefab;
    private float ascentTime;
    private float ascentGravity;
    private Vector2 jumpStartPos;
    private GameObject selectedDestination;
    private bool chargeStarted;
    private bool paused;
    /// <summary>
    /// Flight clock for the jump arc; unlike _time, it stops while paused.
    /// </summary>
    private float jumpTime;

    protected override void Awake()
    {
        base.Awake();
        enemy = (_theBossEntity as RAmazonaEnemy);
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
        {
            return;
        }
        base.Update();
        switch (stage)
        {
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

    private void OnEnable()
    {
        _time = 0f;
        paused = false;
        StartChargeAntic();
    }

    private void StartChargeAntic()
    {
        stage = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        (_vfxHelper as AmazonaVfx).StartDashAntic();
        CreateTimer(0.55f, () => StartCharge());
    }
    private void StartCharge()
    {
        _time = 0f;
        // Captured before furtherDestination is retargeted to center, so the later jump returns to
        // the starting anchor.
        selectedDestination = enemy.destination;
        enemy.furtherDestination = enemy.anchorC;
        _animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateCharge()
    {
        var vec2 = (Vector2)_bossObject.transform.position;
        // Steps jumpSpeed * deltaTime toward the target each frame; at 10 units/s and 60 fps that
        // is about 0.167 units, which lands inside the 0.2 arrival window.
        vec2.x = _bossObject.transform.position.x + Mathf.Sign(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) * jumpSpeed * Time.deltaTime;

        _mover.SetPosition(vec2);
        if (Mathf.Abs(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.2f)
        {
            StartSlowDown();
        }
    }
    private void StartSlowDown()
    {
        _time = 0f;
        _animator.SetTrigger("OnGround");
        stage = Stage.SlowDown;
        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateSlowDown()
    {
        var vec2 = (Vector2)_bossObject.transform.position;
        // Using _time as the lerp factor makes the blend grow over time. By 1 second it
        // snaps to the target.
        vec2.x = Mathf.Lerp(_bossObject.transform.position.x, enemy.furtherDestination.transform.position.x, _time);
        _mover.SetPosition(vec2);
        // Both conditions are needed: she must be within 0.01 units and at least 0.5 seconds into
        // the skid.
        if (Mathf.Abs(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.01f && _time >= 0.5f)
        {
            _bossObject.transform.setX(enemy.furtherDestination.transform.position.x);
            StartJumpLoad();
        }
    }

    private void DoShot()
    {
        float spread = 20f;
        Vector3 position = (_theBossEntity as RAmazonaEnemy).swordAnchor.transform.position;
        GameObject player = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position).gameObject;
        // Aims 1.5 units above the position of the player returned by GetFurthestPlayer, then
        // clamps the direction into the 60 degree cone before firing.
        Vector3 aim = player.transform.position + new Vector3(0f, 1.5f, 0);
        Vector3 dir = (aim - position).normalized;
        dir = (_theBossEntity as RAmazonaEnemy).LimitShotAngle(dir);
        GameObject bullet = UnityEngine.Object.Instantiate(shotPrefab, position, Quaternion.identity) as GameObject;
        bullet.rigidbody2D.velocity = dir * dashSpeed;
        // The two side bullets use the clamped direction rotated by +20 and -20 degrees, so they
        // can leave the cone by up to 20 degrees.
        bullet = (UnityEngine.Object.Instantiate(this.shotPrefab, position, Quaternion.identity) as GameObject);
        float angle = Mathf.Atan2(dir.y, dir.x);
        angle = angle * Mathf.Rad2Deg + spread;
        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        Vector3 v = rotation * Vector3.right;
        bullet.rigidbody2D.velocity = v * dashSpeed;
        bullet = (UnityEngine.Object.Instantiate(shotPrefab, position, Quaternion.identity) as GameObject);
        angle = Mathf.Atan2(dir.y, dir.x);
        angle = angle * Mathf.Rad2Deg - spread;
        rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        v = rotation * Vector3.right;
        bullet.rigidbody2D.velocity = v * dashSpeed;
        (_vfxHelper as AmazonaVfx).StartBulletFire(position);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);
        PauseShot();
    }

    private void PauseShot()
    {
        CreateTimer(0.2f, () => UnPauseShot());
        // Kinematic freezes the body while the paused flag stops UpdateJump, giving a 0.2 second
        // hang at the shot.
        _theBossEntity.gameObject.rigidbody2D.isKinematic = true;
        paused = true;
    }
    private void UnPauseShot()
    {
        _theBossEntity.gameObject.rigidbody2D.isKinematic = false;
        paused = false;
    }
    
    private void StartJumpLoad()
    {
        enemy.furtherDestination = selectedDestination;
        _animator.SetTrigger("OnJump");
        stage = Stage.JumpLoad;
        jumpStartPos = _bossObject.transform.position;
        // ascentTime is the whole flight time, and ascentGravity serves as the launch vertical
        // speed -0.5 * g * t, so the arc returns to start height exactly when horizontal travel
        // covers the gap. For a 7.5 unit gap at speed 10 and gravity -20, t is 0.75 s, the launch
        // speed is 7.5, and the peak is about 1.41 units at 0.375 s.
        ascentTime = Mathf.Abs(enemy.furtherDestination.transform.position.x - jumpStartPos.x) / jumpHorizontalSpeed;
        ascentGravity = (-0.5f * jumpGravitySpeed * ascentTime * ascentTime) / ascentTime;
        CreateTimer(0.5f, () => StartJumpLaunch());
    }

    private void StartJumpLaunch()
    {
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);
        StartJump();
    }

    private void StartJump()
    {
        _time = 0f;
        jumpTime = 0f;
        stage = Stage.Jump;
        startPos = _bossObject.transform.position;
        // Reset on each jump so that exactly one spread is fired per jump.
        chargeStarted = false;
        _animator.SetTrigger("OnShoot");
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    private void UpdateJump()
    {
        // jumpTime, not _time, drives the arc, so the arc resumes exactly where it stopped
        // after the pause.
        if (paused) return;
        jumpTime += Time.deltaTime;
        var vec2 = (Vector2)_bossObject.transform.position;
        vec2.x = _bossObject.transform.position.x + Mathf.Sign(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) * jumpHorizontalSpeed * Time.deltaTime;
        vec2.y = jumpStartPos.y + ascentGravity * jumpTime + ((0.5f * jumpGravitySpeed * jumpTime) * jumpTime);
        _mover.SetPosition(vec2);
        // Current vertical velocity, which drives the rising or falling animation.
        var vel = ascentGravity + jumpGravitySpeed * jumpTime;
        _animator.SetFloat("JumpVelocity", vel);
        if (!chargeStarted && (enemy as RAmazonaEnemy).allowShot)
        {
            chargeStarted = true;
            DoShot();
        }
        // The 0.1 second guard stops the ground contact at takeoff from counting as a landing; on
        // landing she is placed on the target x at the takeoff height.
        if (_mover.TouchingGround && jumpTime > 0.1f)
        {
            var position = (Vector2)enemy.furtherDestination.transform.position;
            position.y = startPos.y;
            _bossObject.transform.position = position;
            enemy.destination = enemy.furtherDestination;
            StartLand();
        }
    }

    private void StartLand()
    {
        _animator.SetTrigger("OnGround");
        stage = Stage.Land;
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);
        CreateTimer(0.25f, () => ChangeToIdle());
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    private enum Stage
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
}
