/*
 * A one-shot spawn marker: each physics step it checks how far the game camera has scrolled and,
 * once the camera is within reach, creates its enemy prefab and an optional spawn effect, then
 * destroys itself. The new enemy gets a starting state that depends on whether its first attack is
 * a projectile, a facing, and a move target at the spawner's position plus motion. ShouldSpawn
 * reads GameCamera.instance, so that camera must exist before the first FixedUpdate. With
 * spawnAutomatically off, spawning waits for an outside SpawnEnemy call. Editor gizmos show the
 * motion offset, the activation line and the activation region.
 */
using UnityEngine;

namespace Enemies
{
    public class EnemySpawner : MonoBehaviour
    {
        public enum ActivationType : byte { right, left };
    
        // already in scene
        public ActivationType direction = ActivationType.right;
        public GameObject enemy;
        public GameObject spawnFx;
        public bool spawnAutomatically = true;

    
        // placed by editor
        public float activationDistance;
        public Vector3 motion;
        public int index;

        void FixedUpdate()
        {
            // Both tests must pass. ShouldSpawn is evaluated first even when automatic spawning is
            // off, so it still needs the camera instance.
            if (!ShouldSpawn() || !spawnAutomatically) { return; }

            // Without an enemy prefab nothing spawns, and the marker stays in place and rechecks
            // every step.
            if (enemy) { SpawnEnemy(); }
        }

        public void SpawnEnemy()
        {
            GameObject newEnemy = Instantiate(enemy, transform.position, Quaternion.identity) as GameObject;
            if (spawnFx) { Instantiate(spawnFx, transform.position, Quaternion.identity); }    

            if (newEnemy.GetComponent<Enemy>())
            {
                Enemy enemyUnit = newEnemy.GetComponent<Enemy>();
                EnemyMove moveState = new EnemyMove(enemyUnit);
                // Enemies whose first attack is a projectile get EnemyRush, which wraps the move
                // state so that they move and attack in the same step. An empty attacks array
                // falls through to the plain move state.
                if (enemyUnit.attacks.Length > 0 && enemyUnit.attacks[0].attackStats.type == AttackType.Projectile)
                {
                    EnemyRush rush = new EnemyRush(enemyUnit, moveState);
                    enemyUnit.stateOverride = rush;
                }
                else
                {
                    enemyUnit.stateOverride = moveState;
                }
                    
                if (direction == ActivationType.left) { enemyUnit.isFacingLeft = true; }
                enemyUnit.menuSetup = false;
                // The move target and the control point are both the spawner position plus motion.
                // For example, a spawner at (10,0,0) with motion (-4,0,0) sends the enemy toward
                // (6,0,0).
                enemyUnit.SetMovePosition(transform.position + motion);
                enemyUnit.controlPoint = transform.position + motion;
            }

            // The marker removes itself after a single spawn, even when the prefab has no Enemy
            // component.
            Destroy(this.gameObject);
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, 1.0f);
            Gizmos.DrawLine(transform.position, transform.position + motion);


            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(activationDistance, 0));
            Gizmos.DrawLine(transform.position + new Vector3(activationDistance, 0), transform.position + new Vector3(activationDistance, 1));
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.grey;
            // The offset is half the box width of 10.6666, so one edge of the box lies on the
            // activation line. Facing right, the box spans from activationDistance-10.6666 to
            // activationDistance.
            float offset = (direction == ActivationType.right) ? -5.3333f : 5.3333f;
            Gizmos.DrawWireCube(transform.position + new Vector3(activationDistance + offset, 0), new Vector3(10.6666f, 6f, 0));
        }

        bool ShouldSpawn()
        {
            bool result = false;

            // Adding halfWidth measures from the camera's edge rather than its center. With
            // halfWidth 8, activationDistance 2 and the spawner at x=50, left spawns once the
            // camera center passes 60 (left edge past 52), and right spawns once it passes 40
            // (right edge past 48).
            float effectiveActivation = activationDistance + GameCamera.instance.halfWidth;

            if (direction == ActivationType.left)
            {
                Vector2 cameraPos = GameCamera.instance.cameraCenterPoint;
                if (cameraPos.x - transform.position.x > effectiveActivation)
                {
                    result = true;
                }
            }
            else if (direction == ActivationType.right)
            {
                if (GameCamera.instance.cameraCenterPoint.x - transform.position.x > -effectiveActivation)
                {
                    result = true;
                }
            }

            return result;
        }
    } // EO_CLASS
}
