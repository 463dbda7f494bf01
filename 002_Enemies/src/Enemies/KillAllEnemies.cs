/*
 * Kills every non-boss Enemy gathered when the event is constructed, then finishes at once.
 */
using UnityEngine;

namespace Enemies
{
	public class KillAllEnemies : BaseEvent
	{
		GameObject[] enemies;

		public KillAllEnemies()
		{
			// Enemies tagged after construction are missed; ones destroyed since fail the check in
			// StartEvent.
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
		}

		public override void StartEvent ()
		{
			foreach(GameObject enemyObj in enemies) {
				if(enemyObj && enemyObj.GetComponent<Enemy>() && !enemyObj.GetComponent<BossEnemy>())
				{
					enemyObj.GetComponent<Enemy>().Kill();
				}
			}
			Finished();
		}
	}
}
