/*
 * Plays a slice animation for 0.95 s, then jumps to the opposite anchor, lands, flips facing and
 * goes idle 0.55 s after landing. Only the Jump stage has a per-frame update; the other stages
 * just wait on CreateTimer callbacks. The startAnchor it writes on mEnemy is later read by the
 * idle state to set facing.
 */
using UnityEngine;

public class TAmazonaStateSliceJump : BossState
{
    public GameObject  mFireball;
    public float jumpSpeed = 10.0f;
    public float gravity = -20.0f;
    TAmazonaEnemy   mEnemy;
    Vector2 mJumpStartPos;
    float   mT;
    float   mHeadV;

    Vector2 mFloorLocation;

    enum Stage
    {
        Slice,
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
        case Stage.Jump:
            UpdateJump();
            break;
        }
    }

    void    OnEnable()
    {
        _time = 0.0f;

        _animator.SetTrigger("OnSlice");
        mStage      = Stage.Slice;
        // The 0.95 s wait covers the slice before the jump wind-up.
        CreateTimer(0.95f, StartJumpLoad);
    }

    void    StartJumpLoad()
    {
        _time              = 0.0f;
        mEnemy.target  = mEnemy.GetOppositeAnchor();
        _animator.SetTrigger("OnJump");
        mJumpStartPos       = transform.position;
        mT                  = Mathf.Abs(mEnemy.target.transform.position.x - mJumpStartPos.x) / jumpSpeed;
        // Simplifies to -0.5 * gravity * mT, so flight time equals the horizontal travel time mT.
        // With an 8-unit gap: mT = 0.8, mHeadV = 8, and the peak is 1.6 units up at 0.4 s.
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
        // Steps jumpSpeed per second toward the target's x, reading the target each frame.
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.target.transform.position.x - transform.position.x) * jumpSpeed * Time.deltaTime;
        pos.y       = mJumpStartPos.y + mHeadV * _time + 0.5f * gravity * _time * _time;
        _mover.SetPosition(pos);

        float vel   = mHeadV + gravity * _time;
        _animator.SetFloat("JumpVelocity", vel);
        // The 0.1 s floor on _time keeps ground contact at launch from ending the jump at once.
        // Landing snaps onto the target's x and the launch floor's y.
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

        // Reverses the current facing on landing.
        DoFlip();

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
