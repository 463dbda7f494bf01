/*
 * Runs one boss attack as a stage machine. The boss slices, then jumps with an upward velocity
 * that drops each frame. In mid-air it stops and fires a projectile stream for shootDuration
 * seconds. On a coin flip it then hovers, charges sideways to the opposite anchor, skids, pauses
 * and falls; otherwise it simply resumes the jump. Either way it lands and returns to idle.
 * CreateTimer callbacks chain the timed stages, Update drives only the Jump, AirCharge, SlowDown
 * and Fall stages each frame, and the shared _time is restarted by several stages and measured by
 * BulletHell.
 */
using UnityEngine;
using System.Collections;

public class TAmazonaStateSliceJumpHell : BossState
{
    /// <summary>
    /// Slice, JumpLoad, Hover, FallDelay and Land do no per-frame work and only wait for their
    /// timer callback; JumpLaunch is replaced by Jump within the same call.
    /// </summary>
    private enum Stage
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
        Land
    }

    public GameObject projectile;
    /// <summary>
    /// The upward speed at the moment of takeoff, not a distance: velocity.y starts at this value
    /// and falls from there.
    /// </summary>
    public float height = 3.0f;
    /// <summary>
    /// The rate at which vertical velocity drops per second, used both on the jump and on the fall.
    /// </summary>
    public float jumpSpeed = 5.0f;
    public float projectileSpeed = 10.0f;
    public float chargeSpeed = 10.0f;
    /// <summary>
    /// BulletHell fires one bullet every shootRate seconds until _time passes shootDuration.
    /// </summary>
    float shootDuration = 5.0f;
    float shootRate = 0.2f;
   
    Stage stage;
    /// <summary>
    /// Set once the stream has started in the current jump, so it is not started twice.
    /// </summary>
    bool pauseShot;
    /// <summary>
    /// True while BulletHell runs; it freezes UpdateJump so the boss hangs in place.
    /// </summary>
    bool shotStopped;
    /// <summary>
    /// Seconds since the jump or fall began, which sets the current vertical velocity.
    /// </summary>
    float jumpTime;
    TAmazonaEnemy baseEnemy;
    bool didTransform;

    protected override void Awake()
    {
        base.Awake();
        // Cached because the charge stages read and write its anchors every frame.
        baseEnemy = _theBossEntity as TAmazonaEnemy;
    }

    protected override void Update()
    {
        // Returning before base.Update means nothing in this state advances while the boss is
        // paused.
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
        {
            return;
        }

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
        // Cleared here because disabling the state stops BulletHell before UnPauseShot can reset
        // the flag, which would otherwise leave UpdateJump frozen on the next run.
        shotStopped = false;
    }

    protected override void OnDisable()
    {
        // Stopping by name works because the coroutine is started with the same string.
        StopCoroutine("BulletHell");
        base.OnDisable();
    }

    /// <summary>
    /// Chains 0.95 s of slice and then 0.5 s of jump wind-up before the launch.
    /// </summary>
    void StartSlice()
    {
        _time = 0.0f;
        _animator.SetTrigger("OnSlice");
        stage = Stage.Slice;
        CreateTimer(0.95f, delegate
        {
            StartJumpLoad();
        });
    }

    void StartJumpLoad()
    {
        _animator.SetTrigger("OnJump");
        stage = Stage.JumpLoad;
        CreateTimer(0.5f, delegate
        {
            StartJumpLaunch();
        });
    }

    void StartJumpLaunch()
    {
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        StartJump();
    }

    void StartJump()
    {
        stage = Stage.Jump;
        _time = 0.0f;
        // Restarting jumpTime restarts the velocity curve; clearing pauseShot allows one stream
        // this jump.
        jumpTime = 0.0f;
        pauseShot = false;
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);
        _animator.SetTrigger("OnShoot");
        GameCamera.instance.ShakeScreen(0.2f, 2.0f);
    }

    /// <summary>
    /// With height 3 and jumpSpeed 5, velocity.y is 3 at takeoff, 0 after 0.6 s, and -2 after 1 s.
    /// </summary>
    void UpdateJump()
    {
        if (shotStopped)
        {
            // While the stream runs the boss is kinematic with zero velocity, so no jump motion is
            // applied.
            return;
        }

        jumpTime += Time.deltaTime;
        Vector2 velocity = Vector2.zero;
        velocity.y = height - (jumpTime * jumpSpeed);
        _mover.useVelocity = true;
        _mover.SetVelocity(velocity);
        _animator.SetFloat("JumpVelocity", velocity.y);

        // The stream starts once per jump, the first frame the enemy reports allowShooting;
        // pauseShot blocks a second start.
        if (!pauseShot && (_theBossEntity as TAmazonaEnemy).allowShooting)
        {
            pauseShot = true;
            PauseShot();
        }

        // The negative-velocity check stops the takeoff frame, still touching the ground, from
        // counting as a landing.
        if (_mover.TouchingGround && velocity.y < 0.0f)
        {
            StartLand();
        }
    }

    /// <summary>
    /// Fires three bullets: one aimed at the furthest player and two turned 20 degrees to either
    /// side of it. For an aim angle of 0 degrees, the bullets fly at 0, 20 and -20 degrees.
    /// </summary>
    void DoShot()
    {
        float spreadAngle = 20.0f;
        Vector3 arrowStart = (_theBossEntity as TAmazonaEnemy).projectileSpawnPoint.transform.position;
        GameObject furthestPlayer = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position).gameObject;
        // Aims 1.5 units above the player's position.
        Vector3 arrowEnd = furthestPlayer.transform.position + new Vector3(0.0f, 1.5f, 0.0f);
        Vector3 dir = (arrowEnd - arrowStart).normalized;
        dir = (_theBossEntity as TAmazonaEnemy).LimitShotAngle(dir);
        GameObject bullet = Instantiate(projectile, arrowStart, Quaternion.identity) as GameObject;
        bullet.rigidbody2D.velocity = dir * projectileSpeed;

        bullet = Instantiate(projectile, arrowStart, Quaternion.identity) as GameObject;
        // Atan2 gives radians; they are converted to degrees before adding the spread.
        float z = Mathf.Atan2(dir.y, dir.x);
        z = (z * 180.0f / Mathf.PI) + spreadAngle;
        Quaternion rotation = Quaternion.AngleAxis(z, Vector3.forward);
        Vector3 spread = rotation * Vector3.right;
        bullet.rigidbody2D.velocity = spread * projectileSpeed;

        bullet = Instantiate(projectile, arrowStart, Quaternion.identity) as GameObject;
        z = Mathf.Atan2(dir.y, dir.x);
        z = (z * 180.0f / Mathf.PI) - spreadAngle;
        rotation = Quaternion.AngleAxis(z, Vector3.forward);
        spread = rotation * Vector3.right;
        bullet.rigidbody2D.velocity = spread * projectileSpeed;
        (_vfxHelper as AmazonaVfx).StartBulletFire(arrowStart);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);
    }

    bool CheckAirCharge()
    {
        // Random.Range with integer bounds excludes the maximum, so this returns 0 or 1 and hovers
        // half the time. Otherwise the stage stays Jump and the interrupted jump resumes.
        if (Random.Range(0, 2) == 0)
        {
            StartHover();
            return true;
        }

        return false;
    }

    void PauseShot()
    {
        _mover.SetVelocity(Vector2.zero);
        // Kinematic with zero velocity holds the boss still in mid-air during the stream.
        _bossObject.rigidbody2D.isKinematic = true;
        shotStopped = true;
        StartCoroutine("BulletHell");
    }

    void UnPauseShot()
    {
        // Restores physics. Because jumpTime kept its value, the jump resumes at the velocity it
        // had when it stopped.
        _theBossEntity.gameObject.rigidbody2D.isKinematic = false;
        shotStopped = false;
        CheckAirCharge();
    }

    /// <summary>
    /// Each bullet is aimed at the furthest player, clamped by LimitShotAngle, then swung by 30
    /// times sin(3 times _time) degrees. This sweeps the stream up to 30 degrees either side, with
    /// a period of about 2.1 s.
    /// </summary>
    IEnumerator BulletHell()
    {
        _time = 0.0f;

        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);

        while (_time <= shootDuration)
        {
            if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
            {
                // While paused it yields every frame without firing.
                yield return null;
                continue;
            }

            // Fire 
            Vector3 arrowStart = (_theBossEntity as TAmazonaEnemy).projectileSpawnPoint.transform.position;
            GameObject furthestPlayer = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position).gameObject;
            Vector3 arrowEnd = furthestPlayer.transform.position + new Vector3(0.0f, 1.5f, 0.0f);
            Vector3 dir = (arrowEnd - arrowStart).normalized;
            dir = (_theBossEntity as TAmazonaEnemy).LimitShotAngle(dir);

            GameObject bullet = Instantiate(projectile, arrowStart, Quaternion.identity) as GameObject;
            float z = Mathf.Atan2(dir.y, dir.x);
            z = (z * 180.0f / Mathf.PI) + (30.0f * Mathf.Sin(_time * 3.0f));
            Quaternion rotation = Quaternion.AngleAxis(z, Vector3.forward);
            Vector3 spread = rotation * Vector3.right;
            bullet.rigidbody2D.velocity = spread * projectileSpeed;

            yield return new WaitForSeconds(shootRate);
        }

        // Ending the stream hands control back to the jump or the hover path.
        UnPauseShot();
        yield return null;
    }

    /// <summary>
    /// Holds the boss kinematic in mid-air for 1 s before the charge.
    /// </summary>
    void StartHover()
    {
        stage = Stage.Hover;
        _mover.SetVelocity(Vector2.zero);
        _bossObject.rigidbody2D.isKinematic = true;
        _animator.SetTrigger("OnHover");

        CreateTimer(1.0f, delegate
        {
            StartAirCharge();
        });
    }

    void StartAirCharge()
    {
        stage = Stage.AirCharge;
        _time = 0.0f;
        // The opposite anchor becomes the charge target and, once reached, the new start anchor.
        baseEnemy.target = baseEnemy.GetOppositeAnchor();
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Fly);
        GameCamera.instance.ShakeScreen(0.2f, 1.0f);
    }

    void UpdateAirCharge()
    {
        Vector2 pos = _bossObject.transform.position;
        // Moves chargeSpeed times deltaTime toward the target's x. At 10 units per second and 60
        // fps, each step is about 0.17 units, smaller than the 0.4-unit-wide stopping window, so
        // the boss enters the window instead of stepping over it.
        pos.x = _bossObject.transform.position.x + (Mathf.Sign(baseEnemy.target.transform.position.x - _bossObject.transform.position.x) * chargeSpeed * Time.deltaTime);
        _mover.SetPosition(pos);

        Vector3 oppositePos = baseEnemy.target.transform.position;

        if (Mathf.Abs(oppositePos.x - _bossObject.transform.position.x) <= 0.2f)
        {
            StartSlowDown();
        }
    }

    void StartSlowDown()
    {
        LookerBase looker = _bossObject.GetComponent<LookerBase>();
        // Flips the facing direction for the skid.
        int dir = looker.IsLookingLeft() ? 1 : -1;
        looker.SetLookDirection(dir);
        // _time is restarted because UpdateSlowDown uses it as the Lerp factor.
        _time = 0.0f;
        jumpTime = 0.0f;
        stage = Stage.SlowDown;

        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 2.0f);
    }

    void UpdateSlowDown()
    {
        Vector2 pos = _bossObject.transform.position;
        // Lerps from the current x each frame with _time as t. This eases toward the target, and
        // because Mathf.Lerp clamps t to 1, the boss sits on the target once _time reaches 1.
        pos.x = Mathf.Lerp(_bossObject.transform.position.x, baseEnemy.target.transform.position.x, _time);
        _mover.SetPosition(pos);

        Vector3 oppositePos = baseEnemy.target.transform.position;

        if (Mathf.Abs(oppositePos.x - _bossObject.transform.position.x) <= 0.05f)
        {
            // Snaps exactly onto the target before it is recorded as the start anchor.
            _bossObject.transform.setX(baseEnemy.target.transform.position.x);
            baseEnemy.startAnchor = baseEnemy.target;
            StartFallDelay();
        }
    }

    void StartFallDelay()
    {
        // The boss stays kinematic for 1 s before falling.
        stage = Stage.FallDelay;

        CreateTimer(1.0f, delegate
        {
            StartFall();
        });
    }

    void StartFall()
    {
        stage = Stage.Fall;
        _time = 0.0f;
        jumpTime = 0.0f;
        // Turning physics back on lets the fall and the ground contact take effect.
        _theBossEntity.gameObject.rigidbody2D.isKinematic = false;
    }

    void UpdateFall()
    {
        jumpTime += Time.deltaTime;
        Vector2 velocity = Vector2.zero;
        // Velocity starts at 0 and grows downward: with jumpSpeed 5 it is -2.5 after 0.5 s.
        velocity.y = -(jumpTime * jumpSpeed);
        _mover.useVelocity = true;
        _mover.SetVelocity(velocity);
        _animator.SetFloat("JumpVelocity", velocity.y);

        if (_mover.TouchingGround && velocity.y < 0.0f)
        {
            StartLand();
        }
    }

    /// <summary>
    /// Reached from both the jump and the fall; idle follows after 0.45 s.
    /// </summary>
    void StartLand()
    {
        stage = Stage.Land;
        _animator.SetTrigger("OnGround");
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);

        CreateTimer(0.45f, delegate
        {
            ChangeToIdle();
        });

        GameCamera.instance.ShakeScreen(0.2f, 2.0f);
    }
}
