/*
 * Idle state that waits a quarter second and then picks the next state. It chooses the jump-out
 * when the phase manager reports it is ready for a transition; otherwise it picks an attack at
 * random, weighted by the furthest player's distance.
 */
using UnityEngine;

public class DarumaBossStateIdle : BossState {

  protected override void Awake() {
    base.Awake();
  }

	// Update is called once per frame
  protected override void Update () {
    if (PauseManager.IsPaused(PauseManager.EntityMask.Boss)) return;

    base.Update();
    if(_time >= 0.25f) {
      ChooseNextState();
    }
	}

  void OnEnable() {
    _time = 0f;
    _animator.SetTrigger("OnIdle");
  }

  /// <summary>
  /// Clears the trigger so a leftover OnIdle does not fire after leaving idle.
  /// </summary>
  protected override void OnDisable() {
    if (_animator != null)
      _animator.ResetTrigger("OnIdle");
  }


  void ChooseNextState() {
    string state = DarumaBossStates.idle;

    if((_theBossEntity as DarumaBossEnemy).darumaBossPhaseManager.ReadyForTransition()) {
      state = DarumaBossStates.jumpout;
    } else {
      state = ChooseAttack();
    }
    _theBossEntity.ChangeState(state);
  }

  string ChooseAttack() {
    string rtnVal = DarumaBossStates.jump;

    bool isPlayerFar = false;
    //check if player is close
    PlayerController player = PlayerSpawner.GetFurthestPlayer(_bossObject.transform.position);
    if (UnityEngine.Mathf.Abs(player.transform.position.x - _bossObject.transform.position.x) >= 10f) {
      isPlayerFar = true;
    }

    int random;
    if(!isPlayerFar) {
      random = Random.Range(0, 3);
    }else {
      random = Random.Range(0, 7);
    }
    


    // Close players (under 10 units on x) get a roll of 0 to 2, giving two jumps to one charge.
    // Far players roll 0 to 6, adding four jump spins, or 0 to 3 when GameInfo.bsa is set, adding
    // one.
    if (GameInfo.bsa) {
      if (!isPlayerFar) {
        random = Random.Range(0, 3);
      } else {
        random = Random.Range(0, 4);
      }
    } else {
      if (!isPlayerFar) {
        random = Random.Range(0, 3);
      } else {
        random = Random.Range(0, 7);
      }
    }

    switch (random) {
      case 0:
        rtnVal = DarumaBossStates.jump;
        break;
      case 1:
        rtnVal = DarumaBossStates.jump;
        break;
      case 2:
        rtnVal = DarumaBossStates.charge;
        break;
      case 3:
        rtnVal = DarumaBossStates.jump_spin;
        break;
      case 4:
        rtnVal = DarumaBossStates.jump_spin;
        break;
      case 5:
        rtnVal = DarumaBossStates.jump_spin;
        break;
      case 6:
        rtnVal = DarumaBossStates.jump_spin;
        break;
    }

    return rtnVal;
  }
}
