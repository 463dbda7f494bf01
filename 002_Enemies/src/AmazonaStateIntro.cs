/*
 * Waits 1.5 s after being enabled, then switches the boss to idle.
 */
using UnityEngine;

public class AmazonaStateIntro : BossState {

	private void OnEnable() {
		CreateTimer( 1.5f, () => {
			ChangeToIdle();
		});
	}
}
