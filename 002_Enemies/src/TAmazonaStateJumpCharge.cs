/*
 * Runs a jump-then-dash attack. The boss jumps to anchorCenter, lands, and winds up for 0.55 s. It
 * then dashes toward mEndLocation, skids and eases onto that anchor before idling. mStage selects
 * the per-frame update, and each stage change comes either from a CreateTimer callback or from an
 * arrival test in an update. mEnemy.target is shared with the enemy and is moved from the center
 * to mEndLocation when the dash starts.
 */
using UnityEngine;


public class TAmazonaStateJumpCharge : BossState
{
    public float mDashSpeed = 10.0f;
    public float jumpSpeed = 10.0f;
    public float gravity = -20.0f;
    TAmazonaEnemy   mEnemy;
    Vector2 mJumpStartPos;
    float   mT;
    float   mHeadV;

    Vector2 mFloorLocation;
    /// <summary>
    /// Read at jump load, before the center landing overwrites startAnchor, and later used as the
    /// dash goal.
    /// </summary>
    GameObject  mEndLocation;

    enum Stage
    {
        JumpLoad,
        JumpLaunch,
        Jump,
        Land,
        ChargeAntic,
        Charge,
        SlowDown,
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
        case Stage.Jump:
            UpdateJump();
            break;
        // Land only holds still while a timer is pending; SlowDown also parks here after arrival.
        case Stage.Land:
            break;
        case Stage.Charge:
            UpdateCharge();
            break;
        case Stage.SlowDown:
            UpdateSlowDown();
            break;
        }
    }

    void    OnEnable()
    {
        _time = 0.0f;

        StartJumpLoad();
    }

    void    StartChargeAntic()
    {
        mStage  = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        (_vfxHelper as AmazonaVfx).StartDashAntic();
        CreateTimer(0.55f, StartCharge);
    }

    void    StartCharge()
    {
        _time          = 0.0f;
        mEnemy.target  = mEndLocation;
        _animator.SetTrigger("OnDash");
        mStage          = Stage.Charge;

        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);

        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    void    UpdateCharge()
    {
        Vector2 pos = transform.position;
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.target.transform.position.x - transform.position.x) * mDashSpeed * Time.deltaTime;
        _mover.SetPosition(pos);

        // The 0.2 window is 0.4 wide. At mDashSpeed 10 and 60 fps a frame steps about 0.17, so the
        // dash cannot step over it.
        if (Mathf.Abs(mEnemy.target.transform.position.x - transform.position.x) <= 0.2f)
        {
            StartSlowDown();
        }

    }

    void    StartSlowDown()
    {
        _time          = 0.0f;
        _animator.SetTrigger("OnGround");
        mStage          = Stage.SlowDown;

        // Reverses the current facing for the skid.
        LookerBase lb   = gameObject.GetComponent<LookerBase>();
        int dir         = (!lb.IsLookingLeft()) ? -1 : 1;
        lb.SetLookDirection(dir);

        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();

        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    void    UpdateSlowDown()
    {
        Vector2 pos = transform.position;
        // _time is used directly as the lerp factor. It grows from 0, so the approach speeds up
        // and reaches the anchor by about 1 s.
        pos.x       = Mathf.Lerp(transform.position.x, mEnemy.target.transform.position.x, _time);
        _mover.SetPosition(pos);

        // Leaving SlowDown on arrival, so only one ChangeToIdle is queued.
        if (Mathf.Abs(mEnemy.target.transform.position.x - transform.position.x) <= 0.05f)
        {
            // Snaps out the last gap of at most 0.05. Mathf.Lerp clamps its factor at 1, so once
            // _time reaches 1 this branch is sure to run.
            gameObject.transform.setX(mEnemy.target.transform.position.x);
            mEnemy.startAnchor = mEndLocation;
            mStage = Stage.Land;
            CreateTimer(0.25f, ChangeToIdle);
        }
    }

    void    StartJumpLoad()
    {
        mEndLocation = mEnemy.GetOppositeAnchor();

        mEnemy.target = mEnemy.anchorCenter;
        _animator.SetTrigger("OnJump");
        mStage      = Stage.JumpLoad;
        mJumpStartPos = transform.position;
        mT          = Mathf.Abs(mEnemy.target.transform.position.x - mJumpStartPos.x) / jumpSpeed;
        // Same as -0.5 * gravity * mT. With jumpSpeed 10, gravity -20 and a 6-unit gap to the
        // center: mT = 0.6 and mHeadV = 6. The peak comes at 0.3 s, 0.9 units up, and the start
        // height is reached again at 0.6 s.
        mHeadV      = -0.5f * gravity * mT * mT / mT;

        CreateTimer(0.4f, StartJumpLaunch);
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
        _time      = 0.0f;
        mStage      = Stage.Jump;
        mFloorLocation = transform.position;

        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void    UpdateJump()
    {
        Vector2 pos = transform.position;
        // Moves a constant jumpSpeed per second toward the target's x; near the target it can
        // alternate sides until the landing snap.
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.target.transform.position.x - transform.position.x) * jumpSpeed * Time.deltaTime;
        pos.y       = mJumpStartPos.y + mHeadV * _time + 0.5f * gravity * _time * _time;
        _mover.SetPosition(pos);

        float vel   = mHeadV + gravity * _time;
        _animator.SetFloat("JumpVelocity", vel);
        // The 0.1 s floor keeps the launch frame, still on the ground, from ending the jump.
        // Landing snaps x to the target, keeps the floor y and records the anchor.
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

        CreateTimer(0.25f, StartChargeAntic);
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void    IdleAnim()
    {
        _animator.SetTrigger("OnIdle");
    }
}
