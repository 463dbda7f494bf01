/*
 * Runs a boss's entrance in three stages. On enable it shakes the camera, may play a voice line
 * and waits m_delay seconds. It then drops the boss at a fixed downward speed and polls each frame
 * for ground contact. On landing it shakes again, starts the landing effects and hands over to
 * idle after two seconds.
 */
using UnityEngine;

public class DarumaBossStateIntro : BossState
{
    private enum Stage
    {
        Delay,
        Fall,
        Land
    };


    /// <summary>
    /// Seconds spent in the Delay stage; with the default 2.0 the fall begins two seconds after the
    /// state is enabled.
    /// </summary>
    public float m_delay = 2.0f;


    private Stage m_stage;
    /// <summary>
    /// When true, StartDelay plays one fixed voice line instead of one of three random ones.
    /// </summary>
    private bool m_jumpedOut = false;


    //
    // Methods
    //
    protected override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        StartDelay();
    }

    private void StartDelay()
    {
        m_stage = Stage.Delay;

        GameCamera.instance.ShakeScreen(1.0f, 7.0f, null);

        // When the loaded level index is 25, no voice plays, but the shake and the fall timer
        // still run.
        if (Application.loadedLevel != 25)
        {
            if (m_jumpedOut == true)
            {
                SoundPlayer.PlayVoice("Natsuhiko/Natsuhiko_05");
            }
            else
            {
                // Integer Random.Range excludes its upper bound, so rand is 0, 1 or 2 and each
                // value has a case.
                int rand = UnityEngine.Random.Range(0, 3);
                switch (rand)
                {
                    case 0:
                        SoundPlayer.PlayVoice("Natsuhiko/Natsuhiko_02");
                        break;
                    case 1:
                        SoundPlayer.PlayVoice("Natsuhiko/Natsuhiko_04");
                        break;
                    case 2:
                        SoundPlayer.PlayVoice("Natsuhiko/Natsuhiko_06");
                        break;
                }
            }
        }

        CreateTimer(m_delay, delegate
            {
                StartFall();
            }
        );
    }

    protected override void Update()
    {
        // Returning before base.Update stops the whole state, including the base update, while
        // bosses are paused.
        if (PauseManager.IsPaused(PauseManager.EntityMask.Bosses))
        {
            return;
        }

        base.Update();

        // Only Fall needs per-frame work; Delay and Land just wait on their timers.
        switch (m_stage)
        {
            case Stage.Fall:
                {
                    UpdateFall();
                    break;
                }
        }
    }

    private void StartFall()
    {
        m_stage = Stage.Fall;

        _time = 0.0f;

        Vector2 velocity = Vector2.zero;
        velocity.y = -10.0f;

        _mover.useVelocity = true;
        _mover.SetVelocity(velocity);

        _animator.SetFloat("JumpVelocity", -1.0f);
        _theBossEntity.FacePlayer(Players.One);
    }

    private void UpdateFall()
    {
        if (_mover.TouchingGround == true)
        {
            StartLand();
        }
    }

    private void StartLand()
    {
        m_stage = Stage.Land;
        _animator.SetTrigger("BigLandTrigger");

        GameCamera.instance.ShakeScreen(1.0f, 7.0f, null);

        CreateTimer(2.0f, delegate
            {
                ChangeToIdle();
            }
        );

        // The tower starts on landing only from phase 1 onward, so a phase 0 entrance lands
        // without it.
        if (((DarumaBossEnemy)_theBossEntity).darumaBossPhaseManager.currentBossPhase >= 1)
        {
            ((DarumaBossEnemy)_theBossEntity).darumaBossTowerManager.StartTower();
        }

        ((DarumaBossVfx)_vfxHelper).StartDustKickUp();
        ((DarumaBossVfx)_vfxHelper).StartLand();
    }
}
