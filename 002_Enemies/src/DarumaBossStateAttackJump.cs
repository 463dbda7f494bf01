/*
 * Hop attack toward the closest player. The boss gets a velocity of 2 units per second along x and
 * an upward speed of 9 minus 10 per second of elapsed time, so it rises for 0.9 seconds before
 * falling. On touching ground it lands, shakes the camera, may raise a tower or drop a daruma
 * depending on the boss phase, and goes idle a second later.
 */
using UnityEngine;

public class DarumaBossStateAttackJump : BossState {

  enum Stage {
    Jump,
    Land,
  }

  Stage _stage;

  float _jumpSpeed;

  Vector3 _leftLimit;
  Vector3 _rightLimit;

  protected override void Awake() {
    base.Awake();
  }

  // Use this for initialization
  void Start () {
    DarumaBossEnemy enemy = (_theBossEntity as DarumaBossEnemy);

    if (enemy.darumaBossSpawner) {
      _leftLimit = enemy.darumaBossSpawner.leftSpawn.transform.position;
      _rightLimit = enemy.darumaBossSpawner.rightSpawn.transform.position;
    } else {
      _leftLimit = Vector3.right * LevelInfo.instance.levelBounds.Left;
      _rightLimit = Vector3.right * LevelInfo.instance.levelBounds.Right;
    }
  }

  void OnEnable() {
    StartJump();
  }

  protected override void OnDisable() {

  }

  // Update is called once per frame
  protected override void Update () {
    if (PauseManager.IsPaused(PauseManager.EntityMask.Boss)) return;

    base.Update();
    switch (_stage) {
      case Stage.Jump:
        UpdateJump();
        break;
    }
  }

  void StartJump() {
    _stage = Stage.Jump;
    _time = 0f;

    GameCamera.instance.ShakeScreen(0.20f, 3f);

    PlayerController player = PlayerSpawner.GetClosestPlayer(_bossObject.transform.position);
    _theBossEntity.FacePlayer(player.playerID);

    _jumpSpeed = 2f * Mathf.Sign(player.transform.position.x - _bossObject.transform.position.x); ;

    SoundPlayer.PlaySound("giant_daruma_jump");
  }

  void UpdateJump() {
    float gravity = 10f;
    float velocity = 9f;
    Vector2 move = Vector2.zero;

    move.x = _jumpSpeed;
    move.y = velocity - _time * gravity;

    _mover.useVelocity = true;

    // At a limit, the outward speed is replaced by a small push back inward.
    if (_bossObject.transform.position.x <= _leftLimit.x && move.x < 0) {
      move.x = 0.25f;
    }

    if (_bossObject.transform.position.x >= _rightLimit.x && move.x > 0) {
      move.x = -0.25f;
    }

    _mover.SetVelocity(move);

    _animator.SetFloat("JumpVelocity", move.y);

    // The 0.1 second wait keeps the ground contact at take-off from ending the jump at once.
    if (_mover.TouchingGround && _time >= 0.1f) {
      StartLand();
    }
  }

  void StartLand() {
    _stage = Stage.Land;
    _animator.SetTrigger("BigLandTrigger");

    GameCamera.instance.ShakeScreen(1f, 7f);
    CreateTimer(1f, delegate () {
      ChangeToIdle();
    });

    // Phase 1 and up raises a tower; phase 2 and up also drops a daruma from the ceiling.
    if ((_theBossEntity as DarumaBossEnemy).darumaBossPhaseManager.currentBossPhase >= 1) {
      (_theBossEntity as DarumaBossEnemy).darumaBossTowerManager.StartTower();
    }

    if ((_theBossEntity as DarumaBossEnemy).darumaBossPhaseManager.currentBossPhase >= 2) {
      (_theBossEntity as DarumaBossEnemy).darumaBossSpawner.SpawnDarumaLastPhase();
    }

    (_vfxHelper as DarumaBossVfx).StartLand();
  }
}
