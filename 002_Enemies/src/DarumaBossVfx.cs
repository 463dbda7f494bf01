/*
 * Effect and sound hooks for the daruma boss, called by its states: charge wind-up, dash trails,
 * landing, death circle and jump-off shards. Looping effects are kept in fields so the matching
 * Stop method can stop them and OnDestroy can remove any still alive. Update skips the base update
 * while the boss is paused.
 */
using UnityEngine;

public class DarumaBossVfx : VfxHelper {

  public GameObject chargingUp;
  public GameObject dashTrail;
  public GameObject ground;
  public GameObject deathCircle;
  public GameObject landing;
  public GameObject dustKickUp;
  public GameObject woodShards;

  GameObject _chargeInstance;
  GameObject _trailInstance;
  GameObject _trailInstance2;

  [SerializeField]
  float _groundHeight = 2f;

  protected override void Update() {
    if (PauseManager.IsPaused(PauseManager.EntityMask.Boss)) return;

    base.Update();

  }

  /// <summary>
  /// Destroys only the effects still referenced; one-shot effects such as the landing are not kept
  /// in fields.
  /// </summary>
  void OnDestroy() {
    if (_chargeInstance != null)
      Destroy(_chargeInstance);

    if (_trailInstance != null)
      Destroy(_trailInstance);

    if (_trailInstance2 != null)
      Destroy(_trailInstance2);
  }

  public void StartDashChargeUp() {
    // A voice line plays on 20% of charges, only when no voice is already playing and the loaded
    // level index is not 25.
    if (SoundPlayer.IsVoicePlaying() == false && UnityEngine.Random.Range(0f, 1f) < 0.2f && Application.loadedLevel != 25) {
      // The int overload of Random.Range excludes its upper bound: 0 or 1.
      int val = UnityEngine.Random.Range(0, 2);
      switch (val) {
        case 0:
          SoundPlayer.PlayVoice("Natsuhiko/Natsuhiko_04");
          break;
        case 1:
          SoundPlayer.PlayVoice("Natsuhiko/Natsuhiko_06");
          break;
      }
    }

    SoundPlayer.PlaySound("giant_daruma_mad");
    _chargeInstance = StartVfx(chargingUp, transform.position);
  }

  public void StopDashChargeUp() {
    if (_chargeInstance != null) 
      StopVfx(_chargeInstance);
  }

  public void StartDashTrail() {
    //Start the left Trail
    SoundPlayer.PlaySound("giant_daruma_charge");
    // The trail is attached at the boss origin and the ground effect _groundHeight above it; both
    // flip when the boss looks left.
    _trailInstance = StartVfx(dashTrail, transform.position);

    //parent the new particlesystem to the enemy
    Vector2 distanceAway = new Vector2(0, 0);

    Attach(_trailInstance, this.gameObject, distanceAway);

    if (this.gameObject.GetComponent<LookerBase>().IsLookingLeft()) {
      SetFlip(_trailInstance, true);
    }

    //Start the right Trail
    _trailInstance2 = StartVfx(ground, transform.position);

    //parent the new particlesystem to the enemy
    distanceAway = new Vector2(0, _groundHeight);

    Attach(_trailInstance2, this.gameObject, distanceAway);

    if (this.gameObject.GetComponent<LookerBase>().IsLookingLeft()) {
      SetFlip(_trailInstance2, true);
    }
  }

  public void StopDashTrail() {
    if (_trailInstance != null)
      StopVfx(_trailInstance);

    if (_trailInstance2 != null)
      StopVfx(_trailInstance2);
  }

  public void StartDeath() {
    Vector3 position = transform.position + new Vector3(0, _groundHeight, 0);
    StartVfx(deathCircle, position);
  }

  public void StartDustKickUp() {
    StartVfx(dustKickUp, transform.position);
  }

  public void StartLand() {
    SoundPlayer.PlaySound("giant_daruma_land");
    StartVfx(landing, transform.position);
  }

  public void StartJumpOff() {
    SoundPlayer.PlaySound("giant_daruma_jumpoffscreen");
    // Shares _trailInstance with the dash trail, so StopJumpOff and StopDashTrail each stop
    // whichever of the two started last.
    _trailInstance = StartVfx(woodShards, transform.position);

    Vector2 distanceAway = new Vector2(0, 0);

    Attach(_trailInstance, this.gameObject, distanceAway);
  }

  public void StopJumpOff() {
    if (_trailInstance != null)
      StopVfx(_trailInstance);
  }
}
