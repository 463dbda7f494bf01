using System;
using UnityEngine;

/// <summary>
/// Laughs for laughTime. In phase 1 a player pose during the laugh switches to TAmazonaStateStunned; in phase
/// 2 it switches to TAmazonaStateSubBoss when done.
/// </summary>
public class TAmazonaStateLaugh : BossState
{
    public float    laughTime = 3.0f;

    public TAmazonaStateLaugh()
    {
    }

    protected override void Awake ()
    {
        base.Awake();
    }

    void    OnEnable()
    {
        if (!(_theBossEntity as TAmazonaEnemy).IsPhase2())
        {
            PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.PoseEnter, OnPlayerPose);
        }

        _time = 0.0f;

        StartLaugh();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // The _theBossEntity check covers teardown order. The phase test must match the one used at
        // registration, or the handler stays registered.
        if (_theBossEntity && !(_theBossEntity as TAmazonaEnemy).IsPhase2())
        {
            PlayerSpawner.UnregisterForEvent(Players.Any, PlayerMessages.PoseEnter, OnPlayerPose);
        }
    }
    void    StartLaugh()
    {
        _animator.SetTrigger("OnLaugh");
        if ((_theBossEntity as TAmazonaEnemy).IsPhase2())
        {
            CreateTimer(laughTime, () => _theBossEntity.ChangeState(TAmazonaStates.TAmazonaStateSubBoss));

        }
        else
        {
            CreateTimer(laughTime, ChangeToIdle);
        }

        // Picks one of two voice clips with equal odds.
        string laughName = (UnityEngine.Random.Range(0,2) != 0) ? "TrueAmazona/TrueAmazona_002" : "TrueAmazona/TrueAmazona_001";
        SoundPlayer.PlayVoice(laughName);
    }
    
    void    OnPlayerPose()
    {
        _theBossEntity.ChangeState(TAmazonaStates.TAmazonaStateStunned);
        return;
    }
}
