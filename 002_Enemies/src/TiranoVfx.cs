/*
 * Creates and tracks Tirano's visual effects, spawning attack, intro, death and splash instances
 * at a fixed z offset. On each unpaused frame it keeps the fire breath rotated toward
 * targetOfBreath and the splash following the boss. OnDestroy destroys each held instance.
 * tiranoRoot comes from TiranoEnemy.bodyCenter in Start, so effects placed from it need Start to
 * have run.
 */
using UnityEngine;

public class TiranoVfx : VfxHelper {
	// Attack vfxs
	public GameObject fireBreathVfx;
	public GameObject chompVfx;
	public GameObject chompSurgeVfx;
	public GameObject fireSpitVfx;

	// Extra attack stuff
	public Transform jawUpper;
	public Transform jawLower;

	// Intro/Death GameObjects
	public GameObject introVfx;
	public GameObject deathVfx;
	public GameObject deathObject;
	public GameObject damagedLayers;

	// Etc VFX
	public GameObject splash;

	GameObject fireBreathInstance;
	Transform tiranoRoot;
	GameObject introInstance;
	GameObject deathInstance;
	GameObject splashInstance;

	void Start() {
		tiranoRoot = gameObject.GetComponent<TiranoEnemy>().bodyCenter;
		splashInstance = null;
	}

	protected override void Update() {
		if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
			return;

		base.Update();
        FireBreathFaceAttack();
		UpdateSplash();
	}

	void OnDestroy() {
		if (fireBreathInstance != null)
			Destroy(fireBreathInstance);

		if (introInstance != null)
			Destroy(introInstance);

		if (deathInstance != null)
			Destroy(deathInstance);

		if (splashInstance != null)
			Destroy(splashInstance);
	}

	public void StartFireBreath() {
		// Spawned at the body center, then attached to it so the breath moves with the boss.
		fireBreathInstance = VfxHelper.StartVfx(fireBreathVfx, tiranoRoot.position + new Vector3(0, 0, -0.5f), 0);
		// We want the breath attached to the actual tirano
		Vector3 offset = new Vector3(0, 0, -0.5f);
		Attach(fireBreathInstance, tiranoRoot.gameObject, offset);
	}

	public void StopFireBreath() {
		// The reference is kept after stopping, so OnDestroy still destroys the instance.
		if (fireBreathInstance != null)
			VfxHelper.StopVfx(fireBreathInstance);
	}

    [Header("For fire breath face")]
    public GameObject targetOfBreath;

    void FireBreathFaceAttack()
    {
        // Rotation is driven only while the breath's particles are still emitting.
        if (fireBreathInstance == null || !fireBreathInstance.GetComponent<Particles2D>().IsEmitting())
            return;

        Vector3 target = targetOfBreath.transform.position - tiranoRoot.position;
        float rad = Mathf.Atan2(target.y, target.x);
        Vector3 angles = fireBreathInstance.transform.eulerAngles;
        // The 90 offset means a target straight below (atan2 of -90 degrees) gives z 0, and a
        // target to the right gives z 90.
        angles.z = 90 + (rad * Mathf.Rad2Deg);
        fireBreathInstance.transform.eulerAngles = angles;
    }

    public void StartChompAttack() {
		VfxHelper.StartVfx(chompVfx, tiranoRoot.position + new Vector3(0, 0, -0.5f), 0);
	}

	public void StartChompSurge() {
		// The surge appears midway between the two jaw transforms.
		Vector3 pos = (jawUpper.position + jawLower.position) / 2;
		VfxHelper.StartVfx(chompSurgeVfx, pos + new Vector3(0, 0, -0.5f), 0);
	}

	public void StartFireSpitMuzzle() {
		VfxHelper.StartVfx(fireSpitVfx, tiranoRoot.position + new Vector3(0, 0, -0.5f), 0);
	}

	public void StartIntro(Vector3 position) {
		introInstance = VfxHelper.StartVfx(introVfx, position + new Vector3(0, 0, -0.5f), 0);
	}

	public void StopIntro() {
		// Unlike StopSplash, the reference is kept, so OnDestroy still destroys the instance.
		VfxHelper.StopVfx(introInstance);
	}

	public void StartDeath(Vector3 position) {
		deathInstance = VfxHelper.StartVfx(deathVfx, position + new Vector3(0, 0, -0.5f), 0);
	}

	public void StopDeath() {
		VfxHelper.StopVfx(deathInstance);
	}

	public void StartFeet() {
	}

	public void StartSplash() {
		Vector3 position = transform.position;
		splashInstance = VfxHelper.StartVfx(splash, position + new Vector3(0, 0, -0.5f), 0);
	}

	void UpdateSplash() {
		if (splashInstance != null) {
			Vector3 position = transform.position;
			splashInstance.transform.position = position + new Vector3(0, 0, -0.5f);
		}
	}

	public void StopSplash() {
		VfxHelper.StopVfx(splashInstance);
		// Clearing the reference stops UpdateSplash from moving the stopped effect and keeps
		// OnDestroy from destroying it.
		splashInstance = null;
	}

	public void StartDamaged() {
		damagedLayers.SetActive(true);
    }

}
