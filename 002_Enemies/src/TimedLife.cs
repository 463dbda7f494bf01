/*
 * Counts lifeTime down on each unpaused frame, then destroys this GameObject once it reaches zero.
 */
using UnityEngine;

public class TimedLife : MonoBehaviour {
    public float lifeTime = 5f;

    void Update() {
        // Checks pause state for every entity kind except Effects.
        if (PauseManager.IsPaused(PauseManager.EntityMask.All & ~PauseManager.EntityMask.Effects)) return;
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0f) {
            Destroy(gameObject);
        }
    }
}
