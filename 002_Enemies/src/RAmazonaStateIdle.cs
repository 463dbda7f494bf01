/*
 * Holds her still between attacks and, after idleTime seconds, picks the next one. Entering zeroes
 * her velocity and clears allowShot, so the next attack waits for a fresh animation event. After
 * 0.1 seconds she faces right when standing on the left anchor and left otherwise.
 */
using UnityEngine;

public class RAmazonaStateIdle : BossState
{
    public float idleTime = 0.6f;
    /// <summary>
    /// Persists across visits, so attacks follow a fixed three-slot rotation.
    /// </summary>
    private int skillIdx;

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
        {
            return;
        }
        base.Update();
        if (_time >= idleTime)
        {
            var state = RAmazonaStates.SliceJumpShoot;
            // Slot 0 always picks SliceJumpShoot; slots 1 and 2 each pick one of two attacks with
            // even odds, since Random.Range(0, 2) yields 0 or 1.
            switch(skillIdx)
            {
                case 0:
                    state = RAmazonaStates.SliceJumpShoot;
                    break;
                case 1:
                    if(Random.Range(0, 2) == 0)
                    {
                        state = RAmazonaStates.SliceCharge;
                    }
                    else
                    {
                        state = RAmazonaStates.ShootJump;
                    }
                    break;
                case 2:
                    if (Random.Range(0, 2) == 0)
                    {
                        state = RAmazonaStates.ChargeShoot;
                    }
                    else
                    {
                        state = RAmazonaStates.JumpCharge;
                    }
                    break;
            }
            _theBossEntity.ChangeState(state);
            // Advances 0, 1, 2, then wraps back to 0.
            skillIdx = ++skillIdx < 3 ? skillIdx : 0;
        }
    }

    private void OnEnable()
    {
        _time = 0f;
        _mover.SetVelocity(Vector2.zero);
        _animator.SetTrigger("OnIdle");
        (_theBossEntity as RAmazonaEnemy).allowShot = false;
        CreateTimer(0.1f, () => SetLookDir());
    }

    protected override void OnDisable()
    {
        if (_animator != null)
        {
            _animator.ResetTrigger("OnIdle");
        }
    }

    private void SetLookDir()
    {
        var lookerBase = _bossObject.GetComponent<LookerBase>();
        if ((_theBossEntity as RAmazonaEnemy).destination == (_theBossEntity as RAmazonaEnemy).anchorL)
        {
            lookerBase.SetLookDirection(1);
        }
        else
        {
            lookerBase.SetLookDirection(-1);
        }
    }
}
