using UnityEngine;

public class DarumaBossPhaseManager : MonoBehaviour 
{
    #region Public Member
    public int currentBossPhase = 0;
    #endregion Public Members
    #region Private Members
    private GameObject _bossObject;
    private DarumaBossEnemy _bossScript;
    #endregion Private Member
    #region MonoBehaviour Member Functions
    public float[] bossHPsPerPhase;

    void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
    #endregion MonoBehaviour Member Functions
    #region Public Member Functions
    public void RegisterBossObject(GameObject bo)
    {
        _bossObject = bo;
        _bossScript = _bossObject.GetComponent<DarumaBossEnemy>();
    }

    public bool ReadyForTransition()
    {
        float bossHPpct = _bossScript.baseStats.health / _bossScript.baseStats.maxHealth;

        // Transition only when health is at or below this phase's threshold, and at most two
        // transitions (phases 0 and 1); the phase is checked first, so bossHPsPerPhase needs two entries.
        if((currentBossPhase < 2) && bossHPpct <= bossHPsPerPhase[currentBossPhase])
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void NextPhase()
    {
        // Advancing also starts the minion spawner and disables the big-boss spawn component,
        // firing its OnDisable rather than its OnEnable.
        currentBossPhase++;
		gameObject.GetComponent<DarumaBossSpawner>().Activate();
        gameObject.GetComponent<DarumaBigBossSpawn>().enabled = false;
    }
    #endregion Public Member Functions
}
