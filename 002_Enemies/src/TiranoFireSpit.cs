/*
 * Drives the spit attack's rain of projectiles. DoSpit launches one projectile straight up from
 * bodyCenter and, one second later through the current FSM state's timer, enables dropping. Update
 * then spawns one projectile per dropDelay at fixed points. It starts from a random point and
 * wraps around until dropQuantity have fallen.
 */
using UnityEngine;

public class TiranoFireSpit : MonoBehaviour {
	public GameObject projectile;
	Vector2[] dropPositions;
	int pointIndex;
	bool grounded;
	int startIndex;
	float timer;
	int dropPosQuantity = 6;
	int dropQuantity = 6;
	float dropDelay = 0.75f;

	void Awake() {
		// Generate positions.
		dropPositions = new Vector2[dropPosQuantity];
		// Six points at y 10.5 spaced 2.5 apart: x = -3.5, -1, 1.5, 4, 6.5 and 9.
		float y = 10.5f;
		float offset = 2.5f;
		float x = -3.5f;
		dropPositions[0] = new Vector2(x, y); x += offset;
		dropPositions[1] = new Vector2(x, y); x += offset;
		dropPositions[2] = new Vector2(x, y); x += offset;
		dropPositions[3] = new Vector2(x, y); x += offset;
		dropPositions[4] = new Vector2(x, y); x += offset;
		dropPositions[5] = new Vector2(x, y); x += offset;
	}

	void Update() {
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
			return;

		timer += Time.deltaTime;

		UpdateSpitDrop();
	}

	public void DoSpit() {
		timer = 0;
		grounded = false;
		pointIndex = 0;
        startIndex = Random.Range(0, dropPosQuantity);

        // Decide for full or low hp settings (Harder for low HP)
        if(!gameObject.GetComponent<TiranoEnemy>().LowHealth())
        {
            dropDelay = 0.75f;
        }else
        {
            dropDelay = 0.35f;
        }

        GameObject spit = Instantiate(projectile, gameObject.GetComponent<TiranoEnemy>().bodyCenter.position, Quaternion.identity) as GameObject;

		Vector2 velocity = new Vector2(0, 15);
        spit.rigidbody2D.velocity = velocity;
		Destroy(spit, 1f);

        gameObject.GetComponent<TiranoVfx >().StartFireSpitMuzzle();

        // Enable drop in 1 second
        gameObject.GetComponentInChildren<BossFSM>().GetCurrentState().CreateTimer(1.0f, () => {
            EnableDrop();
        });
    }

	public void EnableDrop() {
		grounded = true;
	}

	void UpdateSpitDrop() {
		if (!grounded)
            return;

        // timer keeps counting during the one-second wait, so the first drop usually comes right
        // after EnableDrop.
        if (timer < dropDelay)
            return;

        if (pointIndex >= dropQuantity)
            return;

        timer = 0;
		// With startIndex 4 the points go 4, 5, 0, 1, 2, 3; dropQuantity equals the point count,
		// so each point gets one drop.
		Vector2 point = dropPositions[(startIndex + pointIndex) % dropPosQuantity];
		Instantiate(projectile, point, Quaternion.identity);
		pointIndex++;

        // Start fireball falling sound
        SoundPlayer.PlaySound("boss_tirano_fireball_fall");
    }
}
