/*
 * Charge attack: after a short delay the boss winds up facing the furthest player, dashes along x
 * toward a point just past that player, eases to a stop and returns to idle. Stage tracks the
 * step; Update moves the boss only in Charge and SlowDown, and the wind-up and idle changes run on
 * timers. The dash stays between the spawner's left and right spawn points, or the level bounds
 * when the boss has no spawner.
 */
using UnityEngine;

public class DarumaBossStateAttackCharge : BossState {

  public float _chargeSpeed = 10f;
  Vector2 _dest;
  PlayerController _player;

  Vector3 _leftLimit;
  Vector3 _rightLimit;

  enum Stage {
    ChargeAntic,
    Charge,
    SlowDown,
    DelayToIdle
  }

  Stage _stage;

  protected override void Awake() {
    base.Awake();
  }

	// Use this for initialization
	void Start () {
    DarumaBossEnemy enemy = (_theBossEntity as DarumaBossEnemy);

    if (enemy.darumaBossSpawner) {
      // Only the x of these limits is used; the level-bound fallback leaves y at zero.
      _leftLimit = enemy.darumaBossSpawner.leftSpawn.transform.position;
      _rightLimit = enemy.darumaBossSpawner.rightSpawn.transform.position;
    } else {
      _leftLimit = Vector3.right * LevelInfo.instance.levelBounds.Left;
      _rightLimit = Vector3.right * LevelInfo.instance.levelBounds.Right;
    }
  }
	
	// Update is called once per frame
	protected override void Update () {

    if (PauseManager.IsPaused(PauseManager.EntityMask.Boss)) return;

    base.Update();

    switch (_stage) {
      case Stage.Charge:
        UpdateCharge();
        break;
      case Stage.SlowDown:
        UpdateSlowDown();
        break;
    }
	}

  void OnEnable() {
    _time = 0f;

    
    CreateTimer(0.15f, delegate () {
      StartChargeAntic();
    });
  }

  void StartChargeAntic() {
    _stage = Stage.ChargeAntic;
    _animator.SetTrigger("OnChargeAntic");

    // The target is picked once here and reused by StartCharge 1.25 seconds later.
    _player = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position);
    _theBossEntity.FacePlayer(_player.playerID);

    CreateTimer(1.25f, delegate () {
      StartCharge();
    });

    (_vfxHelper as DarumaBossVfx).StartDashChargeUp();
  }

  void StartCharge() {
    _time = 0f;
    _animator.SetTrigger("OnCharge");
    _stage = Stage.Charge;

      PlayerController player = _player;
      _theBossEntity.FacePlayer(player.playerID);

    
    _dest = (Vector2)player.transform.position;

    // Aims 2 units past the player, then caps the dash at 12 units. Example: boss at 0 and player
    // at 5 gives 7; player at 15 gives 17, capped to 12.
    _dest.x += Mathf.Sign(_dest.x - _bossObject.transform.position.x) * 2f;

    float distance = Mathf.Abs(_dest.x - _bossObject.transform.position.x);

    if(distance > 12f) {
      _dest.x = _bossObject.transform.position.x + Mathf.Sign(_dest.x - _bossObject.transform.position.x) * 12f;
    }
    (_vfxHelper as DarumaBossVfx).StopDashChargeUp();
    (_vfxHelper as DarumaBossVfx).StartDashTrail();
  }

  void UpdateCharge() {

    Vector2 pos = (Vector2)_bossObject.transform.position;

    float side = Mathf.Sign(_dest.x - _bossObject.transform.position.x);

    pos.x = _bossObject.transform.position.x + side * _chargeSpeed * Time.deltaTime;

    // Hitting a limit also moves _dest onto it, so the boss stops at the wall and the distance
    // check below can end the dash.
    if(pos.x <= _leftLimit.x && side == -1) {
      pos.x = _leftLimit.x;
      _dest.x = _leftLimit.x;
    }

    if (pos.x >= _rightLimit.x && side == 1) {
      pos.x = _rightLimit.x;
      _dest.x = _rightLimit.x;
    }

    _mover.SetPosition(pos);

    // The dash ends within 1.5 units of _dest; UpdateSlowDown covers the rest.
    if (Mathf.Abs(_dest.x - _bossObject.transform.position.x) <= 1.5f) {
      StartSlowDown();
    }
  }

  void StartSlowDown() {
    _animator.SetTrigger("OnGroundTrigger");
    _time = 0f;
    _stage = Stage.SlowDown;
    (_vfxHelper as DarumaBossVfx).StopDashTrail();
  }

  void UpdateSlowDown() {
    Vector2 pos = (Vector2)_bossObject.transform.position;

    // _time is reset in StartSlowDown, so the lerp factor grows from 0. The step is taken from the
    // current position, which makes the stop ease out.
    pos.x = Mathf.Lerp(_bossObject.transform.position.x, _dest.x, _time * 0.5f);

    _mover.SetPosition(pos);

    // Once within 0.05 the boss snaps exactly onto _dest, and DelayToIdle holds it still for 0.25
    // seconds before idling.
    if (Mathf.Abs(_dest.x - _bossObject.transform.position.x) <= 0.05f) {
      _stage = Stage.DelayToIdle;
      _bossObject.transform.setX(_dest.x);
      CreateTimer(0.25f, delegate () {
        ChangeToIdle();
      });
    }
  }
}
