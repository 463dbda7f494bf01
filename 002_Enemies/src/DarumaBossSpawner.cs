/*
 * Runs the minion waves of the daruma boss fight. While active, Update adds a daruma every 1.3
 * seconds up to caps for the current phase, and each one appears from a floor, ceiling or
 * background portal picked at random. The caps are arrays indexed by the phase read from the
 * DarumaBossPhaseManager on the same object. Spawned objects are tracked in activeDaruma; once the
 * phase's total is reached and none of them remain, the spawner disables itself and enables
 * DarumaBigBossSpawn. The jump states call SpawnDarumaLastPhase on landing in phase 2 or later,
 * and KillAll clears the wave.
 */
using UnityEngine;
using System.Collections.Generic;
using Enemies;

public class DarumaBossSpawner : MonoBehaviour {

  [System.Serializable]
  public class DarumaSpawnVars {
    /// <summary>
    /// These are roll thresholds, not separate chances: a roll up to floorSpawnProb picks the
    /// floor, a roll up to ceilingSpawnProb picks the ceiling, and anything above picks the
    /// background. With 0.2 and 0.4 that gives 20%, 20% and 60%.
    /// </summary>
    public float floorSpawnProb = 0.2f;
    public float ceilingSpawnProb = 0.4f;
  }

  public GameObject darumaPrefab;
  public Transform leftSpawn;
  public Transform rightSpawn;

  [Header("Object Pooling")]
  List<GameObject> activeDaruma = new List<GameObject>();
  /// <summary>
  /// While this is false UpdateActiveList does nothing, though Update keeps growing the timer.
  /// </summary>
  bool _active;
  int _numSpawned = 0;

  /// <summary>
  /// Both arrays are indexed by currentBossPhase, so each needs an entry for every phase.
  /// </summary>
  public int[] maxSpawned;
  public int[] maxAtOnce;

  [Header("Vfx")]
  public GameObject vfxPortalAppear_Neutral;
  public GameObject vfxPortalAppear_Top;
  public GameObject vfxPortalAppear_Bottom;

  public GameObject vfxPortal_Top;
  public GameObject vfxPortal_Bottom;
  public GameObject vfxPortal_Background;

  public GameObject vfxPortal_Disappear;

  public Transform top_marker;
  public Transform bottom_marker;

  public GameObject vfxNinjaAppear;

  //statemachine
  DarumaBossPhaseManager _phaseManager;
  Enemy.EnemyStateNode[] myStateNodes;

  //spawning
  float _spawnWaitTime;
  float _spawnTimer;

  public DarumaSpawnVars probabilityTable;

  // Use this for initialization
  void Start() {

    myStateNodes = new Enemy.EnemyStateNode[2];
    myStateNodes[0] = new Enemy.EnemyStateNode();
    myStateNodes[0]._state = MobileEntity.EntityState.Move;
    myStateNodes[0].minTime = Mathf.Infinity;
    myStateNodes[1] = new Enemy.EnemyStateNode();
    myStateNodes[1]._state = MobileEntity.EntityState.Idle;
    myStateNodes[1].minTime = 2f;

    _phaseManager = gameObject.GetComponent<DarumaBossPhaseManager>();
    
    // Stretches the first two level path points to the spawn edges on x.
    LevelInfo.instance.pathData.points[0].position.x = leftSpawn.position.x;
    LevelInfo.instance.pathData.points[1].position.x = rightSpawn.position.x;


    GetComponent<DarumaBossSpawner>().Activate();
  }

  // Update is called once per frame
  void Update() {

    if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
      return;

    _spawnTimer += Time.deltaTime;

    UpdateActiveList();

  }

  public void Activate() {
    _active = true;
    _numSpawned = 0;
    this.enabled = true;
  }

  public void Deactivate() {
    _active = false;
    this.enabled = false;
  }

  void UpdateActiveList() {
    if (!_active) return;

    // A spawn attempt resets the timer even when Spawn returns early at the cap.
    if (activeDaruma.Count < maxAtOnce[_phaseManager.currentBossPhase] && _spawnTimer >= 1.3f) {
      Spawn();
      _spawnTimer = 0f;
    } else {
      // Destroyed Unity objects compare equal to null, so this prunes killed daruma; it runs only
      // on frames without a spawn attempt.
      for (int i = activeDaruma.Count - 1; i >= 0; i--) {
        if (activeDaruma[i] == null) {
          activeDaruma.RemoveAt(i);
        }
      }
      // Example: with maxSpawned 5, the big boss starts only after five have been created and none
      // remain.
      if (_numSpawned >= maxSpawned[_phaseManager.currentBossPhase] && activeDaruma.Count == 0) {
        GoBigBoss();
      }
    }
  }

  void Spawn() {
    if (_numSpawned >= maxSpawned[_phaseManager.currentBossPhase]) return;

    Vector2 spawnPos = (Vector2)leftSpawn.position;
    float random = Random.Range(0f, 1f);

    //Floor
    if (random <= probabilityTable.floorSpawnProb) {
      spawnPos.x = Random.Range(leftSpawn.position.x, rightSpawn.position.x);
      spawnPos.y = 0.9105864f;

      GameObject vfxPortal = VfxHelper.StartVfx(vfxPortal_Bottom, spawnPos, 0f);
      vfxPortal.GetComponent<Particles2D>().SetSortLayerAndOrder(3, 1);

      // Floor daruma appear a second after the portal; _numSpawned rises only when SpawnDaruma
      // runs.
      Timer.CreateTimer(1f, delegate () {
        SpawnDaruma(spawnPos);
      });

    }
    //Ceiling
    else if (random > probabilityTable.floorSpawnProb && random <= probabilityTable.ceilingSpawnProb) {
      spawnPos.x = Random.Range(leftSpawn.position.x, rightSpawn.position.x);
      spawnPos.y = 8.904198f;

      GameObject vfxPortal = VfxHelper.StartVfx(vfxPortal_Top, spawnPos, 0f);
      vfxPortal.GetComponent<Particles2D>().SetSortLayerAndOrder(3, 1);

      Timer.CreateTimer(0f, delegate () {
        SpawnDaruma(spawnPos + new Vector2(0,.5f));
      });
    }
    //Background
    else {
      spawnPos.x = Random.Range(leftSpawn.position.x, rightSpawn.position.x);
      spawnPos.y = Random.Range(leftSpawn.position.y, rightSpawn.position.y);

      GameObject vfxPortal = VfxHelper.StartVfx(vfxPortal_Background, spawnPos, 0f);
      vfxPortal.GetComponent<Particles2D>().SetSortLayerAndOrder(3, 1);

      Timer.CreateTimer(0f, delegate () {
        SpawnDaruma(spawnPos);
      });
    }

    
  }

  void SpawnDaruma(Vector2 pos) {

    _numSpawned++;

    GameObject daru = Instantiate(darumaPrefab, pos, Quaternion.identity) as GameObject;

    Vector3 destination = new Vector3(pos.x,1f,0);
    Enemy enemy = daru.GetComponent<Enemy>();

    if(enemy != null) {
      EnemyMove patrol = new EnemyMove(enemy);
      enemy.m_motionType = Enemy.MotionType.Patrol;
      enemy.stateOverride = patrol;
      enemy.m_randomTransition = false;
      enemy.SetMovePosition(destination);

      // The walking direction is random and saved in _jumpSpeed, then replaced by a fixed 3 in a
      // separately random direction for the first jump.
      enemy.moveSpeed *= UnityEngine.Random.Range(0, 2) != 0 ? -1 : 1; //Randomize movespeed to be either to the right or left.
      _jumpSpeed = enemy.moveSpeed;
      enemy.moveSpeed = UnityEngine.Random.Range(0,2) != 0 ? -3 : 3;
      // When a jump ends, JumpFinished restores the size of the saved speed, keeping the current
      // sign.
      enemy.Walker.AddJumpEndCallback(() => JumpFinished(enemy));

      daru.GetComponent<LookerBase>().SetLookDirection(enemy.moveSpeed < 0 ? -1 : 1);

      enemy.m_dropType = DropTypes.WonderDrops;
      enemy.attacks[0].attackStats.cooldown = 3f;
      Timer.CreateTimer(0.25f, delegate () {
        enemy.m_motionType = Enemy.MotionType.Jumper;
      });
    }

    activeDaruma.Add(daru);
  }

  /// <summary>
  /// Shared by all daruma: each spawn overwrites it, so JumpFinished uses the latest spawn's speed.
  /// </summary>
  float _jumpSpeed;
  void JumpFinished(Enemy daru) { daru.moveSpeed = Mathf.Sign(daru.moveSpeed) * Mathf.Abs(_jumpSpeed); }

  /// <summary>
  /// Spawns at ceiling height directly, with no portal or cap check, but still counts toward
  /// _numSpawned.
  /// </summary>
  public void SpawnDarumaLastPhase() {
    Vector2 spawnPos = Vector2.zero;
    Vector3 leftPos = leftSpawn.position;

    spawnPos.x = Random.Range(leftPos.x, rightSpawn.position.x);
    spawnPos.y = 8.904198f;

    SpawnDaruma(spawnPos);

  }

  void GoBigBoss() {

    this.enabled = false;
    GetComponent<DarumaBigBossSpawn>().enabled = true;

  }

  /// <summary>
  /// Stops spawning and deals 1000 damage to each tracked daruma still alive, removing it from the
  /// list.
  /// </summary>
  public void KillAll() {

    _active = false;

    for (int i = activeDaruma.Count - 1; i >= 0; i--) {
      if (activeDaruma[i] != null) {
        Attack attack = new Attack();
        attack.attackStats = new AttackStats();
        attack.attackStats.damage = 1000;
        activeDaruma[i].GetComponent<Enemy>().HitByAttack(attack, null);
        activeDaruma.RemoveAt(i);
      }
    }

  }
}
