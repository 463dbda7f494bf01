/*
 * Each time the component is enabled, it spawns the Daruma boss prefab or reuses the one already
 * spawned, forcing it into its intro state at a fixed position with a spawn effect.
 * DarumaBossPhaseManager.NextPhase disables this component, so a later re-enable repeats the intro
 * on the existing boss instead of creating a second one.
 */
using UnityEngine;
using Enemies;

public class DarumaBigBossSpawn : MonoBehaviour
{
    public GameObject bossPrefab;
    public GameObject vfxPrefab;

    private GameObject _enemyTemp;
    private bool _spawned = false;
	private Enemy.EnemyStateNode[] stateNodes;

    void Awake()
    {
		//Create State Nodes for Base Behaviour
		stateNodes = new Enemy.EnemyStateNode[2];

        //Set up the move state
        stateNodes[0] = new Enemy.EnemyStateNode();
        stateNodes[0]._state = MobileEntity.EntityState.Move;
        stateNodes[0].minTime = Mathf.Infinity; //stay in the move state indefinitely
		
		//Set up the idle state
		stateNodes[1] = new Enemy.EnemyStateNode();
        stateNodes[1]._state = MobileEntity.EntityState.Idle;
		stateNodes[1].minTime = 1f;
    }

    void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
        {
            return;
        }

        if (_enemyTemp == null && !_spawned)
        {
            _spawned = true;
        }
    }

    void OnEnable()
    {
        Vector3 position = new Vector3(7.0f, 11.0f, 0);

        if (_enemyTemp == null)
        {
            _enemyTemp = Instantiate(bossPrefab, position, Quaternion.identity) as GameObject;
        }

        DarumaBossEnemy boss = _enemyTemp.GetComponent<DarumaBossEnemy>();
        EnemyExtensions.ChangeState(boss, DarumaBossStates.intro);
        // Set again because a reused instance may have moved since it was spawned.
        _enemyTemp.transform.position = position;
        Transform train = _enemyTemp.transform.FindChild("sprite/BaseCollider");
		train.tag = "HoopPassThrough";

        VfxHelper.StartVfx(vfxPrefab, position, 0);
    }

    /// <summary>
    /// Destroys the current UI controller, advances to the next level in normal mode and fades the
    /// screen to black.
    /// </summary>
    void TransitionToMenu()
    {
        Destroy(UIController.current.gameObject);

        GameInfo.SetNextLevel();
        GameInfo.SetCurrentMode(GameInfo.ModeType.Normal);

        ScreenFader.FadeScreen(Color.black, 1f);
    }
}
