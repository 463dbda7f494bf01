/*
 * Base for boss states driven by BossFSM: each state takes its boss object, animator, effects and
 * mover from the FSM's bossObject. It counts elapsed time in _time while enemies are not paused
 * and owns the timers it creates. Disabling or destroying a state destroys every timer still in
 * its list, so callbacks from a state that has been switched away from do not fire.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossState : MonoBehaviour
{
    protected float _time = 0;

    protected BossFSM _bossFSM;
    protected GameObject _bossObject;
    protected BossEnemy _theBossEntity;
    protected Animator _animator;
    protected VfxHelper _vfxHelper;
    protected MoverBase _mover;
    protected List<Timer> _timerList;


    protected virtual void Awake()
    {
        // States start disabled until BossFSM.ChangeState enables one; Awake needs a BossFSM on
        // this GameObject with bossObject assigned.
        enabled = false;
        _bossFSM = GetComponent<BossFSM>();
        _bossObject = _bossFSM.bossObject;
        _theBossEntity = _bossFSM.bossObject.GetComponent<BossEnemy>();
        _animator = _bossFSM.bossObject.GetComponentInChildren<Animator>();
        _vfxHelper = _bossFSM.bossObject.GetComponent<VfxHelper>();
        _mover = _bossFSM.bossObject.GetComponent<MoverBase>();
        _timerList = new List<Timer>();
    }

    protected virtual void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
            return;

        _time += Time.deltaTime;

        UpdateTimerList();
    }

    protected virtual void OnDisable()
    {
        DestroyTimers();
    }

    protected virtual void OnDestroy()
    {
        DestroyTimers();
    }
    
    protected virtual void ChangeToIdle()
    {
        if (_bossFSM.idleState != string.Empty)
            EnemyExtensions.ChangeState(_theBossEntity, _bossFSM.idleState);
    }

    public Timer CreateTimer(float i_time, System.Action i_callback)
    {
        Timer t = Timer.CreateTimer(i_time, i_callback);
        // The pause condition holds the timer while enemies are paused, matching _time, which also
        // stops advancing then.
        t.AddSpecialPauseCondition(CheckBossPause);
        _timerList.Add(t);
        return t;
    }

    private void UpdateTimerList()
    {
        if (_timerList == null) return;

        for (int i = _timerList.Count - 1; i >= 0; i--)
        {
            if (_timerList[i] == null)
                _timerList.RemoveAt(i);
        }
    }
    private void DestroyTimers()
    {
        if (_timerList == null) return;

        for (int i = _timerList.Count - 1; i >= 0; i--)
        {
            if (_timerList[i] != null)
                _timerList[i].Destroy();
            _timerList.RemoveAt(i);
        }
    }

    private bool CheckBossPause()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
            return true;

        return false;
    }
}
