/*
 * Places towers for the boss fight. StartTower is called when the boss lands in phase 1 or later
 * and spawns a tower on the side of the level opposite the player, keeping at most one tower per
 * side in _left and _right. KillAll hits any remaining towers for 1000 damage, credited to the
 * player, then destroys this manager's object.
 */
using UnityEngine;

public class DarumaBossTowerManager : MonoBehaviour {

  public GameObject towerPreFab;

  public GameObject _left;//Spawning on left
  public GameObject _right;//Spawning on Right

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public void StartTower() {
    float level_center = 6f;
    Vector2 spawn_pos = new Vector2(4.5f, 1f);

    GameObject player = GameObject.FindGameObjectWithTag("Player");

    spawn_pos.x = player.transform.position.x + Mathf.Sign(level_center-player.transform.position.x)* 5f;

    GameObject toSpawn = null;
    // A destroyed tower compares equal to null, which frees its side. Example: a player at x 3,
    // left of 6, gets a right tower between 11 and 14.75.
    if(_right == null && player.transform.position.x < level_center) {
      spawn_pos.x = UnityEngine.Random.Range(11f, 14.75f);
      toSpawn = _right = Instantiate(towerPreFab, spawn_pos, Quaternion.identity) as GameObject;
    }else if(_left == null && player.transform.position.x >= level_center) {
      spawn_pos.x = UnityEngine.Random.Range(-2.5f, 4f);
      toSpawn = _left = Instantiate(towerPreFab, spawn_pos, Quaternion.identity) as GameObject;
    }

    if(toSpawn != null) {
      toSpawn.GetComponentInChildren<SpriteRenderer>().sortingOrder = 4;

      // Each tower starts at 45 of 45 health.
      toSpawn.GetComponent<CT_Entity>().baseStats.maxHealth = toSpawn.GetComponent<CT_Entity>().baseStats.health = 45;

      toSpawn.GetComponent<CT_Entity>().collision.knockdown = true;
    }

  }

  public void KillAll() {

    Attack attack = new Attack();
    attack.attackStats = new AttackStats();
    attack.attackStats.damage = 1000;

    Entity source = GameObject.FindGameObjectWithTag("Player").GetComponent<Entity>();

    if(_right != null) {
      _right.GetComponent<CT_Entity>().HitByAttack(attack, source);
    }
    if(_left != null) {
      _left.GetComponent<CT_Entity>().HitByAttack(attack, source);
    }

    Destroy(gameObject);

  }

}
