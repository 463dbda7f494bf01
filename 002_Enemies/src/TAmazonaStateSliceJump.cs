using UnityEngine;

/// <summary>
/// Slices for 0.95 s, then jumps to the opposite anchor, flips and idles. mFireball is never used
/// here.
/// </summary>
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
        }
    }

    void    OnEnable()
    {
        mTimer = 0.0f;

        mAnim.SetTrigger("OnSlice");
        mStage      = Stage.Slice;
        CreateTimer(0.95f, StartJumpLoad);
    }

    void    StartJumpLoad()
    {
        mTimer              = 0.0f;
        mEnemy.mTargetAnchor  = mEnemy.GetOppositeAnchor();
        mAnim.SetTrigger("OnJump");
        mJumpStartPos       = transform.position;
        mT                  = Mathf.Abs(mEnemy.mTargetAnchor.transform.position.x - mJumpStartPos.x) / jumpSpeed;
        // Equals -0.5 * gravity * mT. With a gap of 8 and jumpSpeed 10, mT = 0.8 and mHeadV = 8. A
        // zero gap gives NaN.
        mHeadV              = -0.5f * gravity * mT * mT / mT;

        CreateTimer(0.5f, StartJumpLaunch);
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
        mTimer = 0.0f;
        mStage = Stage.Jump;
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
            // Snaps to the anchor's x at the take-off floor height.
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

        // Faces back toward the side the jump came from.
        DoFlip();

        CreateTimer(0.55f, PreChangeToIdle);

        GameCamera.Singleton.ShakeScreen(0.2f, 2f);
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
