/*
 * Counts spawns and defeats in static fields shared by every instance and capped at MAX_ENEMIES.
 * BattleSpawner resets the counts in its Awake and counts each spawn. Each spawned enemy carries
 * an instance whose OnDestroy counts one defeat, whatever the reason the object is destroyed.
 */
using UnityEngine;

public class SequenceCounter : MonoBehaviour {

	private const int MAX_ENEMIES = 75;
	private static int defeatedEnemies;
	private static int spawnedEnemies;
	private static System.Action defeatAction;

	private static int defeated {
		get { return defeatedEnemies; }
		set { defeatedEnemies = value; }
	}
	private static int spawned {
		get { return spawnedEnemies; }
		set { spawnedEnemies = value; }
	}

	public static bool canSpawn {
		get { return spawned < MAX_ENEMIES; }
	}

	public static bool allDefeated {
		get { return defeated >= MAX_ENEMIES; }
	}

	public static void ResetEnemies() {
		spawned = 0;
		defeated = 0;
	}

	public static void SpawnEnemy() {
		spawned++;
	}

	private static void DefeatedEnemy() {
		defeated++;
		// Once defeats reach MAX_ENEMIES, both players lose control and pose, then the screen
		// fades before the level ends.
		if (allDefeated) {
			GameInfo.SetNextLevel("CinemaTrueAmazona", false);
			PlayerController player1 = PlayerSpawner.GetPlayer(Players.One);
			player1.SetControl(false);
			player1.Pose();
			if (GameInfo.isCoop) {
				PlayerController player2 = PlayerSpawner.GetPlayer(Players.Two);
				player2.SetControl(false);
				player2.Pose();
			}
			ScreenFader.FadeScreen(Color.clear, 2.0f, () => {
				GameInfo.LevelEnd();
			});
		}
	}

	private void OnDestroy() {
		DefeatedEnemy();
	}
}
