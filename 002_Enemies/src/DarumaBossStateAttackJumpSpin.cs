/*
 * Jump attack at the furthest player that follows a fixed arc: x moves toward the target's x at 6
 * units per second, while y is computed from elapsed time with gravity -15. StartJump sizes the
 * launch speed from the horizontal distance. The landing matches the plain jump: a camera shake, a
 * tower or daruma depending on phase, and idle after one second.
 */
using UnityEngine;

public class DarumaBossStateAttackJumpSpin : BossState {

  float _horizontalSpeed = 6f;
  float _gravity = -15f;

  enum Stage {
    Jump,
    Land,
  }

  Stage _stage;

  Vector2 _start;
  float _totalTime;
  float _velocity;

  Vector2 _dest;

  protected override void Awake() {
    base.Awake();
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

    PlayerController player = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position);
    _theBossEntity.FacePlayer(player.playerID);

    _dest = (Vector2)player.transform.position;

    _start = (Vector2)_bossObject.transform.position;

    _totalTime = Mathf.Abs(_dest.x - _start.x) / _horizontalSpeed;

    // Flight time is the horizontal distance over the speed, and this launch speed reduces to 7.5
    // times that time, which brings y back to the start height when the time is up. Example: 6
    // units gives 1 second, a launch speed of 7.5 and a peak 1.875 above the start at 0.5 seconds.
    _velocity = -0.5f * _gravity * _totalTime * _totalTime / _totalTime;

    SoundPlayer.PlaySound("giant_daruma_jump");
  }

  void UpdateJump() {
    Vector2 pos = (Vector2)_bossObject.transform.position;

    pos.x = _bossObject.transform.position.x + Mathf.Sign(_dest.x - _bossObject.transform.position.x) * _horizontalSpeed * Time.deltaTime;

    pos.y = _start.y + (_velocity * _time) + (0.5f * _gravity * (_time * _time));

    _mover.SetPosition(pos);

    float jumpVelocity = _velocity + (_gravity * _time);

    _animator.SetFloat("JumpVelocity", jumpVelocity);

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

    if((_theBossEntity as DarumaBossEnemy).darumaBossPhaseManager.currentBossPhase >= 1) {
      (_theBossEntity as DarumaBossEnemy).darumaBossTowerManager.StartTower();
    }

    if ((_theBossEntity as DarumaBossEnemy).darumaBossPhaseManager.currentBossPhase >= 2) {
      (_theBossEntity as DarumaBossEnemy).darumaBossSpawner.SpawnDarumaLastPhase();
    }

    (_vfxHelper as DarumaBossVfx).StartLand();
  }
}
