using UnityEngine;

/// <summary>
/// Short hop toward the closest player. Landing shakes the camera and, from phase 1 on, raises
/// towers and, from phase 2 on, drops a minion.
/// </summary>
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
    DarumaBossEnemy enemy = (_enemy as DarumaBossEnemy);

    if (enemy._spawner) {
      _leftLimit = enemy._spawner.leftSpawn.transform.position;
      _rightLimit = enemy._spawner.rightSpawn.transform.position;
    } else {
      _leftLimit = Vector3.right * LevelInfo.instance.levelBounds.lowerX;
      _rightLimit = Vector3.right * LevelInfo.instance.levelBounds.upperX;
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
    _tick = 0f;

    GameCamera.instance.ShakeScreen(0.20f, 3f);

    PlayerController player = PlayerSpawner.GetClosestPlayer(_boss.transform.position);
    _enemy.FacePlayer(player.playerID);

    // Horizontal speed is a fixed 2 units per second, signed toward the player.
    _jumpSpeed = 2f * Mathf.Sign(player.transform.position.x - _boss.transform.position.x); ;

    SoundPlayer.PlaySound("giant_daruma_jump");
  }

  void UpdateJump() {
    float gravity = 10f;
    float velocity = 9f;
    Vector2 move = Vector2.zero;

    move.x = _jumpSpeed;
    // Vertical velocity starts at 9 and falls by 10 per second, so the peak comes at 0.9 s.
    move.y = velocity - _tick * gravity;

    _body.useVelocity = true;

    // At a wall the horizontal push reverses to 0.25 back into the arena instead of stopping.
    if (_boss.transform.position.x <= _leftLimit.x && move.x < 0) {
      move.x = 0.25f;
    }

    if (_boss.transform.position.x >= _rightLimit.x && move.x > 0) {
      move.x = -0.25f;
    }

    _movement.SetVelocity(move);

    _anim.SetFloat("JumpVelocity", move.y);

    // The 0.1 s minimum keeps the grounded flag from the takeoff frame from ending the jump at
    // once.
    if (_body.isGrounded && _tick >= 0.1f) {
      StartLand();
    }
  }

  void StartLand() {
    _stage = Stage.Land;
    _anim.SetTrigger("BigLandTrigger");

    GameCamera.instance.ShakeScreen(1f, 7f);
    CreateTimer(1f, delegate () {
      ChangeToIdle();
    });

    if ((_enemy as DarumaBossEnemy)._phase.phase >= 1) {
      (_enemy as DarumaBossEnemy)._tower.StartTower();
    }

    if ((_enemy as DarumaBossEnemy)._phase.phase >= 2) {
      (_enemy as DarumaBossEnemy)._spawner.SpawnDarumaLastPhase();
    }

    (_vfx as DarumaBossVfx).StartLand();
  }
}
