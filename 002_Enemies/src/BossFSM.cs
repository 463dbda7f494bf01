/*
 * Switches between BossState components on the same GameObject, found by type name, and keeps the
 * current and previous state.
 */
using UnityEngine;

public class BossFSM : MonoBehaviour
{
    private BossState _previousState;
    private BossState _currentState;

    public GameObject bossObject;
    public string idleState;

    void Awake()
    {

    }

    void Update()
    {
    }

    //change the FSM state:
    public void ChangeState(string s)
    {
        // Disabling the old component runs its OnDisable, which destroys its pending timers, and
        // enabling the new one runs its OnEnable setup; changing to the current state therefore
        // restarts it.
        BossState state = gameObject.GetComponent(s) as BossState;

        if (_currentState != null)
        {
            _currentState.enabled = false;
        }

        _previousState = _currentState;
        _currentState = state;
        _currentState.enabled = true;
    }

    public BossState GetCurrentState()
    {
        return _currentState;
    }

    public BossState GetPreviousState()
    {
        return _previousState;
    }

    public void RegisterIdleState(string s)
    {
        idleState = s;
    }
}
