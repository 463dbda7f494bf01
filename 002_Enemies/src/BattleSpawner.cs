/*
 * Spawns enemies one at a time at random points inside the rectangle spanned by pointOne and
 * pointTwo, choosing each enemy by weighted chance. Awake turns the weights into cumulative
 * thresholds, and Start waits firstSpawn unpaused seconds before the first spawn. Every
 * SpawnRandomEnemy call starts RunSpawn, which waits waveTime before calling it again, so spawns
 * form a chain. The chain stops once SequenceCounter reports that the spawn cap is reached.
 */
using UnityEngine;
using System.Collections;

public class BattleSpawner : MonoBehaviour {

	[System.Serializable]
	public class SpawnChance {
		public GameObject enemy;
		public float ratio = 1;
		public float entrySpeed = 1.0f;
	}

	public float firstSpawn = 5.0f;
	public float waveTime = 20.0f;
	
	public Transform pointOne;
	public Transform pointTwo;

	public bool waitForDeath;
	public bool uniqueEnemies;

	public Vector2[] entryAngles;
	public SpawnChance[] enemies;

	private Rect spawnRect = new Rect();
	private GameObject spawnedEnemy = null;
	private int lastSpawn = 0;

	private void Awake() {
		float totalRatio = 0;
		for (int i = 0; i < enemies.Length; i++) {
			totalRatio += enemies[i].ratio;
		}
		// Rewrites each ratio as a running share of the total. For example, weights 1 and 3 become
		// 0.25 and 1.0, so a Random.value of 0.6 picks the second entry.
		float currRatio = 0;
		for (int i = 0; i < enemies.Length; i++) {
			currRatio += (enemies[i].ratio / totalRatio);
			enemies[i].ratio = currRatio;
		}
		SequenceCounter.ResetEnemies ();
	}

	private void Start() {
		StartCoroutine(InitialSpawn());
	}

	private IEnumerator InitialSpawn() {
		float counter = 0;
		while (counter < firstSpawn) {
			if (!PauseManager.IsPaused(PauseManager.EntityMask.Enemy)) {
				counter += Time.deltaTime;
			}
			yield return null;
		}
		SpawnRandomEnemy();
	}

	private IEnumerator RunSpawn() {
		float counter = 0;
		while (true) {
			// With waitForDeath set, the wave timer stays frozen while the last spawned enemy
			// still exists.
			if (waitForDeath && spawnedEnemy != null) {
				yield return null;
				continue;
			}
			if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy)) {
				yield return null;
				continue;
			}
			counter += Time.deltaTime;
			if (counter >= waveTime) {
				SpawnRandomEnemy();
				break;
			}
			yield return null;
		}
	}

	public void SpawnRandomEnemy() {
		if (!SequenceCounter.canSpawn) {
			return;
		}
		float randomValue = Random.value;
		for (int i = 0; i < enemies.Length; i++) {
			if (randomValue < enemies[i].ratio) {
				// lastSpawn starts at 0, so with uniqueEnemies the first draw also rejects index
				// 0. The redraw starts its own RunSpawn, which is why this call returns at once.
				if (uniqueEnemies && i == lastSpawn && enemies.Length > 1) {
					SpawnRandomEnemy ();
					
					return;
				}
				SequenceCounter.SpawnEnemy ();
				SpawnEnemy(i);
				break;
			}
		}
		StartCoroutine(RunSpawn());
	}

	public Vector2 GetRandomSpawnPoint() {
		CalculateSpawnRect();
		return new Vector2(Random.Range(spawnRect.xMin, spawnRect.xMax), Random.Range(spawnRect.yMin, spawnRect.yMax));
	}

	private void SpawnEnemy(int id) {
		lastSpawn = id;
		Vector3 spawnPoint = (Vector3) GetRandomSpawnPoint();
		SpawnChance chance = enemies[id];

		spawnedEnemy = Instantiate(chance.enemy, spawnPoint, Quaternion.identity) as GameObject;
		// The enemy's later destruction counts as a defeat in SequenceCounter.
		spawnedEnemy.AddComponent<SequenceCounter>();
		Enemies.Enemy enemy = spawnedEnemy.GetComponent<Enemies.Enemy>();
		if (enemy != null) {
			Vector3 push = entryAngles[Random.Range(0, entryAngles.Length)];
			Enemies.EnemyEnter enter = new Enemies.EnemyEnter(enemy);
			enemy.SetOverrideState(enter);
			enemy.useEnterCallback = false;
			float defaultSpeed = enemy.moveSpeed;
			enemy.SetMovePosition(spawnPoint + push);
			// entrySpeed scales moveSpeed only until the walker reaches the entry point, where
			// this callback restores the original speed.
			enemy.Walker.AddDestinationCallback(delegate {
				enemy.moveSpeed = defaultSpeed;
			});
			enemy.moveSpeed *= chance.entrySpeed;
			enemy.lifeTime = float.PositiveInfinity;
		}
	}

	private void CalculateSpawnRect() {
		spawnRect.xMin = Mathf.Min(pointOne.position.x, pointTwo.position.x);
		spawnRect.xMax = Mathf.Max(pointOne.position.x, pointTwo.position.x);
		spawnRect.yMin = Mathf.Min(pointOne.position.y, pointTwo.position.y);
		spawnRect.yMax = Mathf.Max(pointOne.position.y, pointTwo.position.y);
	}

	private void OnDrawGizmos() {
		if (pointOne && pointTwo) {
		}
	}
}
