/*
 * Lifts the boss away and moves the fight to its next phase. On enable the jump starts at once,
 * skipping the antic stage. Every unpaused frame pushes the boss upward at a constant speed. After
 * two seconds the boss is stopped dead, the phase advances and the jump effects end.
 */
using UnityEngine;

public class DarumaBossStateJumpOut : BossState
{
    private enum Stage
    {
        JumpAntic,
        Jump,
        Freeze
    };


    private Stage m_stage;


    //
    // Methods
    //
    protected override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        StartJump();
    }

	/// <summary>
	/// An empty override means the base OnDisable is never called for this state.
	/// </summary>
	protected override void OnDisable()
	{
	}

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Bosses))
        {
            return;
        }

        base.Update();

        switch (m_stage)
        {
            // Velocity is set again every frame while in Jump, holding the rise at 10 units per
            // second until the two-second timer calls StartFreeze.
            case Stage.Jump:
                {
                    UpdateJump();

                    break;
                }
        }
    }

    private void StartJumpAntic()
    {
        m_stage = Stage.JumpAntic;
        _animator.SetTrigger("OnJumpAntic");
        CreateTimer(2.2f, delegate
            {
                StartJump();
            }
        );
    }

    private void StartJump()
    {
        m_stage = Stage.Jump;
        _time = 0.0f;
        GameCamera.instance.ShakeScreen(0.2f, 3.0f, null);

        CreateTimer(2.0f, delegate
            {
                StartFreeze();
            }
        );

        ((DarumaBossVfx)_vfxHelper).StartJumpOff();
    }

    private void UpdateJump()
    {
        float jumpVelocity = 10.0f;
        Vector2 velocity = Vector2.zero;
        velocity.y = jumpVelocity;

        _mover.useVelocity = true;
        _mover.SetVelocity(velocity);

        _animator.SetFloat("JumpVelocity", velocity.y);
    }

    private void StartFreeze()
    {
        _mover.useVelocity = true;
        _mover.SetVelocity(Vector2.zero);

        // Freeze has no per-frame work; the boss stays still at zero velocity once the phase has
        // advanced.
        m_stage = Stage.Freeze;
        ((DarumaBossEnemy)_theBossEntity).darumaBossPhaseManager.NextPhase();

        ((DarumaBossVfx)_vfxHelper).StopJumpOff();
    }
}
