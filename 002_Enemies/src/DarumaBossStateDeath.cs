/*
 * Death state: on enable it triggers the death animation, stops and freezes the body, and calls
 * FinishDeath one second later.
 */
using UnityEngine;

public class DarumaBossStateDeath : BossState {
  protected override void Update() {
  }

  void OnEnable() {
    DoDeath();
  }

  void DoDeath() {
    _animator.SetTrigger("OnDeath");

    CreateTimer(1f, delegate () {
      (_theBossEntity as DarumaBossEnemy).FinishDeath();
    });

    _mover.SetVelocity(Vector2.zero);
    _bossObject.rigidbody2D.isKinematic = true;
  }
}
