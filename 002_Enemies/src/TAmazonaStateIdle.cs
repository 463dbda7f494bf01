using UnityEngine;

/// <summary>
/// Waits mTimeBeforeNextAttack, then picks the next attack from a rotating index.
/// </summary>
public class TAmazonaStateIdle : BossState {
    int mDecModifier;
    public float mTimeBeforeNextAttack = 0.6f;

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
        {
            return;
        }

        base.Update();

        // ChangeState is expected to disable this state, so this block runs once per idle.
        if (mTimer >= mTimeBeforeNextAttack)
        {
            // Index values with no case fall back to Attack0.
            string stateName    = TAmazonaStates.Attack0;

            switch (mDecModifier)
            {
            case 0:
                stateName = TAmazonaStates.Attack0;
                break;
            case 1:
                if (Random.Range(0,2) == 0)
                {
                    stateName   = TAmazonaStates.Attack1A;
                }
                else
                {
                    stateName   = TAmazonaStates.Attack1B;
                }
                break;
            case 2:
                stateName   = TAmazonaStates.Attack2;
                break;
            case 3:
                stateName   = TAmazonaStates.Attack3;
                break;
            case 4:
                stateName   = TAmazonaStates.Attack4;
                break;
            case 5:
                stateName   = TAmazonaStates.Attack5;
                break;
            }

            mEntity.ChangeState(stateName);

            // Phase 2 cycles 0 to 5 and phase 1 cycles 0 to 3. An index above 3 left over from
            // phase 2 wraps straight to 0. The ++ assigns the same value twice, which is harmless.
            if ((mEntity as TAmazonaEnemy).IsPhase2())
            {
                mDecModifier = (mDecModifier < 5) ? ++mDecModifier : 0;
            }
            else
            {
                mDecModifier = (mDecModifier < 3) ? ++mDecModifier : 0;
            }
        }
    }

    void    OnEnable()
    {
        mTimer = 0.0f;
        mMover.SetVelocity(Vector2.zero);
		mAnim.SetTrigger("OnIdle");   
        (mEntity as TAmazonaEnemy).mFacingLeft = false;  

        // Delayed by 0.1 s, presumably so the facing applies after the idle trigger.
        CreateTimer(0.1f, SetLookDir);
    }

    protected override void OnDisable()
    {
        if (mAnim != null)
        {
            mAnim.ResetTrigger("OnIdle");
        }
    }

    void    SetLookDir()
    {
        LookerBase lb   = gameObject.GetComponent<LookerBase>();
        // On the down anchor the boss faces direction 1; on any other anchor it faces -1.
        if ((mEntity as TAmazonaEnemy).mFloorAnchor == (mEntity as TAmazonaEnemy).mDownAnchor)
        {
            lb.SetLookDirection(1);
        }
        else
        {
            lb.SetLookDirection(-1);
        }
    }
}
