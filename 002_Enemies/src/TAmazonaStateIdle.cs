/*
 * Waits mTimeBeforeNextAttack seconds after being enabled, then hands the boss to the next attack
 * state. mDecModifier walks a fixed order, 0 to 3 in phase 1 and 0 to 5 in phase 2, wrapping to 0,
 * and keeps its value across activations. On enable it also stops movement and clears
 * allowShooting, and 0.1 s later it sets facing from startAnchor.
 */
using UnityEngine;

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

        if (_time >= mTimeBeforeNextAttack)
        {
            // Index values with no case fall back to TAmazonaStateSliceJump.
            string stateName    = TAmazonaStates.TAmazonaStateSliceJump;

            switch (mDecModifier)
            {
            case 0:
                stateName = TAmazonaStates.TAmazonaStateSliceJump;
                break;
            case 1:
                // Random.Range with int bounds excludes the upper bound, so this is a 50/50 pick.
                if (Random.Range(0,2) == 0)
                {
                    stateName   = TAmazonaStates.TAmazonaStateShootJump;
                }
                else
                {
                    stateName   = TAmazonaStates.TAmazonaStateJumpCharge;
                }
                break;
            case 2:
                stateName   = TAmazonaStates.TAmazonaStateGroundStab;
                break;
            case 3:
                stateName   = TAmazonaStates.TAmazonaStateLaugh;
                break;
            case 4:
                stateName   = TAmazonaStates.TAmazonaStateChargeScreen;
                break;
            case 5:
                stateName   = TAmazonaStates.TAmazonaStateSliceJumpHell;
                break;
            }

            _theBossEntity.ChangeState(stateName);

            if ((_theBossEntity as TAmazonaEnemy).IsPhase2())
            {
                // Example in phase 1: 3 is not below 3, so it wraps to 0. A value of 4 or 5 left
                // over from phase 2 also wraps to 0.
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
        _time = 0.0f;
        _mover.SetVelocity(Vector2.zero);
		_animator.SetTrigger("OnIdle");   
        (_theBossEntity as TAmazonaEnemy).allowShooting = false;  

        CreateTimer(0.1f, SetLookDir);
    }

    protected override void OnDisable()
    {
        if (_animator != null)
        {
            // Resetting the trigger keeps a pending OnIdle from firing after the state is left;
            // the null check covers teardown.
            _animator.ResetTrigger("OnIdle");
        }
    }

    void    SetLookDir()
    {
        LookerBase lb   = gameObject.GetComponent<LookerBase>();
        if ((_theBossEntity as TAmazonaEnemy).startAnchor == (_theBossEntity as TAmazonaEnemy).anchorLeft)
        {
            lb.SetLookDirection(1);
        }
        else
        {
            lb.SetLookDirection(-1);
        }
    }
}
