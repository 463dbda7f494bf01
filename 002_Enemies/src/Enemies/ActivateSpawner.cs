using UnityEngine;

namespace Enemies
{
	/// <summary>
	/// Spawns an enemy from every tagged spawner whose index equals Priority.
	/// </summary>
	public class ActivateSpawner : BaseEvent
	{
		public override void StartEvent ()
		{
			GameObject[] spawners = GameObject.FindGameObjectsWithTag("Spawner");
			foreach (GameObject spawnerObj in spawners) 
			{
				EnemySpawner spawner = spawnerObj.GetComponent<EnemySpawner>();
				// Objects tagged "Spawner" without the component are skipped; several spawners may
				// share one index.
				if (spawner != null && spawner.index == Priority)
				{
					spawner.SpawnEnemy();
				}
			}
		}
	}
}
