/*
 * Fires one fireball and then jumps to the opposite anchor. After 0.25 s the state checks each
 * frame for the enemy's allowShooting flag. On the first frame it is set, a fireball is spawned
 * along the facing direction, and 0.65 s later the jump is loaded. The boss lands on the far
 * anchor, flips and returns to idle 0.55 s later. mStage stays Shoot through the jump wind-up, and
 * mShot keeps UpdateShoot from firing again in the meantime.
 */
using UnityEngine;

public class TAmazonaStateShootJump : BossState
{
    public GameObject  mFireball;
    /// <summary>
    /// Used here as the fireball's horizontal speed.
    /// </summary>
    public float mDashSpeed = 10.0f;
    public float jumpSpeed = 10.0f;
    public float gravity = -20.0f;
    TAmazonaEnemy   mEnemy;
    Vector2 mJumpStartPos;
    float   mT;
    float   mHeadV;
    bool    mShot;

    Vector2 mFloorLocation;

    enum Stage
    {
        Shoot,
        JumpLaunch,
        Jump,
        Land,
    }
    
    Stage   mStage;

    protected override void Awake ()
    {
        base.Awake();
        mEnemy = _theBossEntity as TAmazonaEnemy;
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
        {
            return;
        }
        
        base.Update();
        switch (mStage)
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

    void    OnEnable()
    {
        _time = 0.0f;

        _animator.SetTrigger("OnShoot");
        mStage      = Stage.Shoot;
        mShot       = false;

        CreateTimer(0.25f, StartShoot);
    }

    void    StartShoot()
    {
        _time                  = 0.0f;
        // Sets the jump goal early; StartJumpLoad sets it again before the jump.
        mEnemy.target    = mEnemy.GetOppositeAnchor();
    }

    void    UpdateShoot()
    {
        // The shot waits until allowShooting is set, which idle clears, so it fires once.
        if (!mShot && (_theBossEntity as TAmazonaEnemy).allowShooting)
        {
            mShot = true;
            DoShot();
        }
    }

    void    DoShot()
    {
        Vector3 pos         = mEnemy.projectileSpawnPoint.transform.position;
        GameObject fireball = Instantiate(mFireball, pos, Quaternion.identity) as GameObject;
        // +1 when not looking left, so the shot travels toward the side the boss faces.
        int xdir    = (!gameObject.GetComponent<LookerBase>().IsLookingLeft()) ? 1 : -1;
        Vector2 vel    = Vector2.zero;
        vel.x       = xdir * mDashSpeed;
        fireball.rigidbody2D.velocity    = vel;
        (_vfxHelper as AmazonaVfx).StartBulletFire(pos);

        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);

        CreateTimer(0.65f, StartJumpLoad);
    }

    void    StartJumpLoad()
    {
        _time              = 0.0f;
        mEnemy.target  = mEnemy.GetOppositeAnchor();
        _animator.SetTrigger("OnJump");
        mJumpStartPos       = transform.position;
        mT                  = Mathf.Abs(mEnemy.target.transform.position.x - mJumpStartPos.x) / jumpSpeed;
        // Equals -0.5 * gravity * mT, so the peak comes at mT / 2 and the start height again at
        // mT. For a 12-unit gap at jumpSpeed 10: mT = 1.2, mHeadV = 12, and the peak is 3.6 units
        // up at 0.6 s.
        mHeadV              = -0.5f * gravity * mT * mT / mT;

        CreateTimer(0.5f, StartJumpLaunch);
    }

    void    StartJumpLaunch()
    {
        mStage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);

        StartJump();
    }

    void    StartJump()
    {
        _time = 0.0f;
        mStage = Stage.Jump;
        mFloorLocation = transform.position;

        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void    UpdateJump()
    {
        Vector2 pos = transform.position;
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.target.transform.position.x - transform.position.x) * jumpSpeed * Time.deltaTime;
        pos.y       = mJumpStartPos.y + mHeadV * _time + 0.5f * gravity * _time * _time;
        _mover.SetPosition(pos);

        float vel   = mHeadV + gravity * _time;
        _animator.SetFloat("JumpVelocity", vel);
        // The 0.1 s floor skips the launch frame. On landing, x snaps to the target, y to the
        // launch floor, and startAnchor records the new side.
        if (_mover.TouchingGround && _time > 0.1f)
        {
            Vector2 p   = mEnemy.target.transform.position;
            p.y         = mFloorLocation.y;
            transform.position = p;
            mEnemy.startAnchor = mEnemy.target;
            StartLand();
        }
    }

    void    StartLand()
    {
        _animator.SetTrigger("OnGround");
        mStage      = Stage.Land;
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);

        // Reverses the current facing after the jump.
        DoFlip();

        // PreChangeToIdle only forwards to ChangeToIdle.
        CreateTimer(0.55f, PreChangeToIdle);

        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void    DoFlip()
    {
        LookerBase lb   = gameObject.GetComponent<LookerBase>();
        int dir         = (!lb.IsLookingLeft()) ? -1 : 1;
        lb.SetLookDirection(dir);
    }

    void    PreChangeToIdle()
    {
        ChangeToIdle();
    }
}
