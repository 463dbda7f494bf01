/*
 * A boss state that slices, jumps and fires a three-shot spread, then either lands or hovers and
 * dashes across the arena before dropping. Each Start method sets the stage and usually queues a
 * timer for the next one, while Update only drives the stages that move the boss each frame: Jump,
 * AirCharge, SlowDown and Fall. The shot freezes the boss for 0.4 seconds, after which a coin flip
 * picks between finishing the jump and the hover, air-charge, slow-down and fall branch. Both
 * branches end in StartLand, which returns to idle.
 */
using System;
using UnityEngine;

public class RAmazonaStateSliceJumpShoot : BossState
{
    RAmazonaEnemy amazona;

    enum Stage
    {
        Slice,
        JumpLoad,
        JumpLaunch,
        Jump,
        Hover,
        AirCharge,
        SlowDown,
        FallDelay,
        Fall,
        Land,
    }

    /// <summary>
    /// Stages without a case in Update just wait for a timer.
    /// </summary>
    Stage stage;
    public GameObject shotPrefab;
    public float jumpSpeed = 3;
    public float gravity = 5;
    public float shootSpeed = 10;
    /// <summary>
    /// Limits the jump to one shot; StartJump clears it.
    /// </summary>
    bool hasShot;
    /// <summary>
    /// Seconds spent in Jump or Fall, advanced only in their update methods, so it stands still
    /// during the shot pause.
    /// </summary>
    float stageTime;
    public float airChargeSpeed = 10;
    /// <summary>
    /// While set, UpdateJump returns early and neither moves the boss nor advances stageTime.
    /// </summary>
    bool shotPaused;

    protected override void Awake()
    {
        base.Awake();
        amazona = _theBossEntity as RAmazonaEnemy;
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
            return;

        base.Update();
        switch (stage)
        {
            case Stage.Jump:
                UpdateJump();
                break;
            case Stage.AirCharge:
                UpdateAirCharge();
                break;
            case Stage.SlowDown:
                UpdateSlowDown();
                break;
            case Stage.Fall:
                UpdateFall();
                break;
        }
    }

    void OnEnable()
    {
        StartSlice();
        // Cleared so a pause left from an earlier run cannot freeze the next jump.
        shotPaused = false;
    }

    void StartSlice()
    {
        _time = 0;
        _animator.SetTrigger("OnSlice");
        stage = Stage.Slice;
        CreateTimer(0.95f, () => { StartJumpLoad(); });
    }

    void StartJumpLoad()
    {
        _animator.SetTrigger("OnJump");
        stage = Stage.JumpLoad;
        CreateTimer(0.5f, () => { StartJumpLaunch(); });
    }

    void StartJumpLaunch()
    {
        // JumpLaunch lasts no frames: StartJump runs at once and overwrites the stage with Jump.
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        StartJump();
    }

    void StartJump()
    {
        stage = Stage.Jump;
        _time = 0;
        stageTime = 0;
        hasShot = false;
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);
        _animator.SetTrigger("OnShoot");
        GameCamera.instance.ShakeScreen(0.2f, 2, null);
    }

    void UpdateJump()
    {
        if (shotPaused)
            return;

        stageTime += Time.deltaTime;
        var velocity = Vector2.zero;
        // Linear deceleration: with jumpSpeed = 3 and gravity = 5 the upward speed reaches zero after 0.6
        // seconds and then turns into a fall.
        velocity.y = jumpSpeed - stageTime * gravity;
        _mover.useVelocity = true;
        _mover.SetVelocity(velocity);
        _animator.SetFloat("JumpVelocity", velocity.y);
        // Fires once per jump, only when the enemy reports allowShot.
        if (!hasShot && (_theBossEntity as RAmazonaEnemy).allowShot)
        {
            hasShot = true;
            DoShot();
            PauseShot();
        }
        // Requiring downward velocity keeps the ground contact at takeoff from ending the jump in
        // its first frames.
        if (_mover.TouchingGround && velocity.y < 0.0)
            StartLand();
    }

    /// <summary>
    /// Fires three shots from the sword anchor at shootSpeed: one at a point 1.5 units above the
    /// furthest player, passed through LimitShotAngle, and two turned 20 degrees to either side.
    /// </summary>
    void DoShot()
    {
        float spreadAngle = 20;
        var pos = (_theBossEntity as RAmazonaEnemy).swordAnchor.transform.position;
        var target = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position).gameObject;
        var aim = target.transform.position + new Vector3(0, 1.5f, 0);
        Vector3 dir = (aim - pos).normalized;
        dir = (_theBossEntity as RAmazonaEnemy).LimitShotAngle(dir);
        GameObject bullet = Instantiate(shotPrefab, pos, Quaternion.identity) as GameObject;
        bullet.rigidbody2D.velocity = (Vector2)(dir * shootSpeed);

        // Rotate counter-clockwise
        bullet = Instantiate(shotPrefab, pos, Quaternion.identity) as GameObject;
        float angle = Mathf.Atan2(dir.y, dir.x);
        // A straight shot along +x has angle 0, so this one flies at 20 degrees, direction about
        // (0.94, 0.34).
        angle = angle * Mathf.Rad2Deg + spreadAngle;
        Quaternion quaternion = Quaternion.AngleAxis(angle, Vector3.forward);
        Vector3 bulletDir = quaternion * Vector3.right;
        bullet.rigidbody2D.velocity = (Vector2)(bulletDir * shootSpeed);

        // Rotate clockwise
        bullet = Instantiate(shotPrefab, pos, Quaternion.identity) as GameObject;
        angle = Mathf.Atan2(dir.y, dir.x);
        angle = angle * Mathf.Rad2Deg - spreadAngle;
        quaternion = Quaternion.AngleAxis(angle, Vector3.forward);
        bulletDir = quaternion * Vector3.right;
        bullet.rigidbody2D.velocity = (Vector2)(bulletDir * shootSpeed);

        (_vfxHelper as AmazonaVfx).StartBulletFire(pos);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);
    }

    bool CheckAirCharge()
    {
        // Random.Range(0, 2) on ints yields 0 or 1, so the hover branch runs half the time.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            StartHover();
            return true;
        }
        return false;
    }

    void PauseShot()
    {
        CreateTimer(0.4f, () => { UnPauseShot(); });
        _bossObject.rigidbody2D.isKinematic = true;
        shotPaused = true;
    }

    void UnPauseShot()
    {
        // Physics is restored before CheckAirCharge, so a hover starting now makes the body
        // kinematic again, while a declined hover resumes the jump from the same stageTime.
        _theBossEntity.gameObject.rigidbody2D.isKinematic = false;
        shotPaused = false;
        CheckAirCharge();
    }

    void StartHover()
    {
        stage = Stage.Hover;
        // Zero velocity plus kinematic holds the boss in mid-air through the one-second hover.
        _mover.SetVelocity(Vector2.zero);
        _bossObject.rigidbody2D.isKinematic = true;
        _animator.SetTrigger("OnHover");
        CreateTimer(1, () => { StartAirCharge(); });
    }

    void StartAirCharge()
    {
        stage = Stage.AirCharge;
        _time = 0;
        amazona.furtherDestination = amazona.GetOppositeAnchor();
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Fly);
        GameCamera.instance.ShakeScreen(0.2f, 1f, null);
    }

    void UpdateAirCharge()
    {
        Vector2 position = (Vector2)_bossObject.transform.position;
        // Same fixed-speed step as the ground dash but using airChargeSpeed; the 0.2 stop threshold assumes the
        // per-frame step stays smaller than it.
        position.x = _bossObject.transform.position.x + Mathf.Sign(amazona.furtherDestination.transform.position.x - _bossObject.transform.position.x) * airChargeSpeed * Time.deltaTime;
        _mover.SetPosition(position);
        if (Mathf.Abs(amazona.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.2f)
            StartSlowDown();
    }

    void StartSlowDown()
    {
        var looker = _bossObject.GetComponent<LookerBase>();
        // Reverses whatever facing the boss has when the dash ends.
        int dir = looker.IsLookingLeft() ? 1 : -1;
        looker.SetLookDirection(dir);
        _time = 0;
        stageTime = 0;
        stage = Stage.SlowDown;
        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 2, null);
    }

    void UpdateSlowDown()
    {
        Vector2 position = (Vector2)_bossObject.transform.position;
        // Blends from the current x by _time, which StartSlowDown reset to zero; the boss is
        // snapped onto the anchor once within 0.05.
        position.x = Mathf.Lerp(_bossObject.transform.position.x, amazona.furtherDestination.transform.position.x, _time);
        _mover.SetPosition(position);
        if (Mathf.Abs(amazona.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.05f)
        {
            _bossObject.transform.setX(amazona.furtherDestination.transform.position.x);
            amazona.destination = amazona.furtherDestination;
            StartFallDelay();
        }
    }

    void StartFallDelay()
    {
        stage = Stage.FallDelay;
        CreateTimer(1f, () => { StartFall(); });
    }

    void StartFall()
    {
        stage = Stage.Fall;
        _time = 0;
        stageTime = 0;
        // The body has stayed kinematic since the hover, so the boss hangs in place through the
        // whole FallDelay.
        _theBossEntity.gameObject.rigidbody2D.isKinematic = false;
    }

    void UpdateFall()
    {
        stageTime += Time.deltaTime;
        var velocity = Vector2.zero;
        // Falls from rest, accelerating at gravity per second squared.
        velocity.y = -(stageTime * gravity);
        _mover.useVelocity = true;
        _mover.SetVelocity(velocity);
        _animator.SetFloat("JumpVelocity", velocity.y);
        if (_mover.TouchingGround && velocity.y < 0.0)
            StartLand();
    }

    void StartLand()
    {
        stage = Stage.Land;
        _animator.SetTrigger("OnGround");
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);
        // Land is a waiting stage; only this timer moves on to idle.
        CreateTimer(0.45f, () => { ChangeToIdle(); });
        GameCamera.instance.ShakeScreen(0.2f, 2, null);
    }
}
