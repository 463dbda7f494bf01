using UnityEngine;


/// <summary>
/// Jumps to the centre anchor, then dashes to the anchor opposite the start, skids and returns to
/// idle.
/// </summary>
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
        mEnemy = mEntity as TAmazonaEnemy;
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
        mTimer = 0.0f;

        StartJumpLoad();
    }

    void    StartChargeAntic()
    {
        mStage  = Stage.ChargeAntic;
        mAnim.SetTrigger("OnDashAntic");
        (mVfx as AmazonaVfx).StartDashAntic();
        CreateTimer(0.55f, StartCharge);
    }

    void    StartCharge()
    {
        mTimer          = 0.0f;
        mEnemy.mTargetAnchor  = mEndLocation;
        mAnim.SetTrigger("OnDash");
        mStage          = Stage.Charge;

        (mVfx as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);

        GameCamera.Singleton.ShakeScreen(0.2f, 1f);
    }

    void    UpdateCharge()
    {
        Vector2 pos = transform.position;
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.mTargetAnchor.transform.position.x - transform.position.x) * mDashSpeed * Time.deltaTime;
        mMover.SetPosition(pos);

        if (Mathf.Abs(mEnemy.mTargetAnchor.transform.position.x - transform.position.x) <= 0.2f)
        {
            StartSlowDown();
        }

    }

    void    StartSlowDown()
    {
        mTimer          = 0.0f;
        mAnim.SetTrigger("OnGround");
        mStage          = Stage.SlowDown;

        LookerBase lb   = gameObject.GetComponent<LookerBase>();
        int dir         = (!lb.IsLookingLeft()) ? -1 : 1;
        lb.SetLookDirection(dir);

        (mVfx as AmazonaVfx).StopDashTrail();
        (mVfx as AmazonaVfx).StartDashSkid();

        GameCamera.Singleton.ShakeScreen(0.2f, 1f);
    }

    void    UpdateSlowDown()
    {
        Vector2 pos = transform.position;
        // mTimer is used directly as the lerp factor. It grows from 0, so the approach speeds up
        // and reaches the anchor by about 1 s.
        pos.x       = Mathf.Lerp(transform.position.x, mEnemy.mTargetAnchor.transform.position.x, mTimer);
        mMover.SetPosition(pos);

        // Leaving SlowDown on arrival, so only one ChangeToIdle is queued.
        if (Mathf.Abs(mEnemy.mTargetAnchor.transform.position.x - transform.position.x) <= 0.05f)
        {
            gameObject.transform.setX(mEnemy.mTargetAnchor.transform.position.x);
            mEnemy.mFloorAnchor = mEndLocation;
            mStage = Stage.Land;
            CreateTimer(0.25f, ChangeToIdle);
        }
    }

    void    StartJumpLoad()
    {
        // Chosen before the jump moves the floor anchor to the centre, so it is opposite the
        // starting side.
        mEndLocation = mEnemy.GetOppositeAnchor();

        mEnemy.mTargetAnchor = mEnemy.mCenterAnchor;
        mAnim.SetTrigger("OnJump");
        mStage      = Stage.JumpLoad;
        mJumpStartPos = transform.position;
        mT          = Mathf.Abs(mEnemy.mTargetAnchor.transform.position.x - mJumpStartPos.x) / jumpSpeed;
        // Simplifies to -0.5 * gravity * mT. With a gap of 5 and jumpSpeed 10, mT = 0.5 and mHeadV
        // = 5. A zero gap gives NaN.
        mHeadV      = -0.5f * gravity * mT * mT / mT;

        CreateTimer(0.4f, StartJumpLaunch);
    }

    void    StartJumpLaunch()
    {
        mStage = Stage.JumpLaunch;
        mAnim.SetTrigger("OnJumpLaunch");
        (mVfx as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);

        StartJump();
    }

    void    StartJump()
    {
        mTimer      = 0.0f;
        mStage      = Stage.Jump;
        mFloorLocation = transform.position;

        GameCamera.Singleton.ShakeScreen(0.2f, 2f);
    }

    void    UpdateJump()
    {
        Vector2 pos = transform.position;
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.mTargetAnchor.transform.position.x - transform.position.x) * jumpSpeed * Time.deltaTime;
        pos.y       = mJumpStartPos.y + mHeadV * mTimer + 0.5f * gravity * mTimer * mTimer;
        mMover.SetPosition(pos);

        float vel   = mHeadV + gravity * mTimer;
        mAnim.SetFloat("JumpVelocity", vel);
        // The 0.1 s guard skips the ground contact at take-off.
        if (mMover.mOnGround && mTimer > 0.1f)
        {
            Vector2 p   = mEnemy.mTargetAnchor.transform.position;
            p.y         = mFloorLocation.y;
            transform.position = p;
            mEnemy.mFloorAnchor = mEnemy.mTargetAnchor;
            StartLand();
        }
    }

    void    StartLand()
    {
        mAnim.SetTrigger("OnGround");
        mStage      = Stage.Land;
        (mVfx as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);

        CreateTimer(0.25f, StartChargeAntic);
        GameCamera.Singleton.ShakeScreen(0.2f, 2f);
    }

    void    IdleAnim()
    {
        mAnim.SetTrigger("OnIdle");
    }
}
