/*
 * Fires one horizontal shot from standing, then jumps to the opposite anchor. Entering starts the
 * shoot animation, and Update polls allowShot, which the AllowShot animation event sets. The first
 * time it is true, she fires a bullet in the facing direction at shootSpeed and schedules the jump
 * 0.65 seconds later. The jump is loaded, launched after 0.5 seconds and flown as a fixed-duration
 * arc. On landing she takes that anchor as her destination, turns round and returns to Idle after
 * 0.55 seconds.
 */
using UnityEngine;

public class RAmazonaStateShootJump : BossState
{
    public GameObject shotPrefab;
    private RAmazonaEnemy enemy;
    private Vector2 startPos;
    private Stage stage;
    public float shootSpeed = 10f;
    public float horizontalJumpSpeed = 10f;
    public float jumpGravity = -20f;
    private float ascentTime;
    private float ascentGravity;
    private Vector2 jumpStartPos;
    /// <summary>
    /// Ensures a single shot per visit; reset on entry.
    /// </summary>
    private bool shotStarted;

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
            case Stage.Shoot:
                UpdateShoot();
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
        _animator.SetTrigger("OnShoot");
        stage = Stage.Shoot;
        shotStarted = false;
        CreateTimer(0.25f, () => StartShoot());
    }

    private void StartShoot()
    {
        _time = 0f;
        enemy.furtherDestination = enemy.GetOppositeAnchor();
    }

    private void UpdateShoot()
    {
        // The rest of the attack is scheduled only from DoShot, so the state waits in Shoot until
        // the animation event arrives.
        if (!shotStarted && (_theBossEntity as RAmazonaEnemy).allowShot)
        {
            shotStarted = true;
            DoShot();
        }
    }

    private void DoShot()
    {
        Vector3 position = enemy.swordAnchor.transform.position;
        var gameObject = Instantiate(this.shotPrefab, position, Quaternion.identity) as GameObject;
        // -1 when facing left and +1 otherwise; the bullet has no vertical speed.
        float shootDir = _bossObject.GetComponent<LookerBase>().IsLookingLeft() ? -1 : 1;
        var velVec = Vector2.zero;
        velVec.x = shootDir * shootSpeed;
        gameObject.rigidbody2D.velocity = velVec;

        (_vfxHelper as AmazonaVfx).StartBulletFire(position);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);

        CreateTimer(0.65f, () => StartJumpLoad());
    }

    private void StartJumpLoad()
    {
        _time = 0f;

        // Destination is unchanged since StartShoot, so this yields the same anchor again.
        enemy.furtherDestination = enemy.GetOppositeAnchor();
        _animator.SetTrigger("OnJump");
        jumpStartPos = _bossObject.transform.position;
        // Flight time is the gap divided by horizontalJumpSpeed; the launch speed -0.5 *
        // jumpGravity * ascentTime brings her back to takeoff height as that time ends.
        ascentTime = Mathf.Abs(enemy.furtherDestination.transform.position.x - jumpStartPos.x) / horizontalJumpSpeed;
        ascentGravity = (-0.5f * jumpGravity * ascentTime * ascentTime) / ascentTime;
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
        stage = Stage.Jump;
        startPos = _bossObject.transform.position;
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    private void UpdateJump()
    {
        var vec2 = (Vector2)_bossObject.transform.position;
        vec2.x = _bossObject.transform.position.x + Mathf.Sign(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) * horizontalJumpSpeed * Time.deltaTime;
        vec2.y = jumpStartPos.y + ascentGravity * _time + ((0.5f * jumpGravity * _time) * _time);
        _mover.SetPosition(vec2);
        var vel = ascentGravity + jumpGravity * _time;

        _animator.SetFloat("JumpVelocity", vel);
        // The 0.1 second guard skips ground contact at takeoff; landing places her on the target x
        // at the takeoff height.
        if (_mover.TouchingGround && _time > 0.1f)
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
        // Reverses her facing after the crossing.
        DoFlip();
        CreateTimer(0.55f, () => PreChangeToIdle());
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    private void DoFlip()
    {
        var lookerBase = _bossObject.GetComponent<LookerBase>();
        int lookDir = lookerBase.IsLookingLeft() ? 1 : -1;
        lookerBase.SetLookDirection(lookDir);
    }

    private void PreChangeToIdle()
    {
        ChangeToIdle();
    }

    private enum Stage
    {
        Shoot,
        JumpLaunch,
        Jump,
        Land
    }
}
