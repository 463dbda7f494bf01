/*
 * Waits 1.5 seconds after being entered, then switches to Idle.
 */
using UnityEngine;

public class RAmazonaStateIntro : BossState
{
  void OnEnable()
  {
    CreateTimer(1.5f, () => ChangeToIdle());
  }

}
