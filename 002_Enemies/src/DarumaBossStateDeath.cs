using UnityEngine;

public class DarumaBossStateDeath : BossState {
  protected override void Update() {
  }

  void OnEnable() {
    DoDeath();
  }

  void DoDeath() {
    _anim.SetTrigger("OnDeath");

    CreateTimer(1f, delegate () {
      (_enemy as DarumaBossEnemy).FinishDeath();
    });

    _movement.SetVelocity(Vector2.zero);
    // Kinematic so physics cannot move the body during the death animation.
    _boss.rigidbody2D.isKinematic = true;
  }
}
