/*
 * Applies explosionAttack once to each entity whose proxy collider enters the trigger. After 0.1
 * seconds it removes this component, but not its game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpikeBallExplosion : MonoBehaviour {
    public Attack explosionAttack;
	public float startTime;
	/// <summary>
	/// Stops an entity that enters through several colliders from being hit twice.
	/// </summary>
	private List<Entity> _hits = new List<Entity> ();

	void Start() {
		startTime = Time.time;
	}

    void Update () {
        if (Time.time - startTime > 0.1) {Destroy (this);}
    }
	void OnTriggerEnter2D(Collider2D col) {
		ProxyCollider proxy = col.GetComponent<ProxyCollider> ();

		if (proxy != null && proxy.entity != null && !_hits.Contains (proxy.entity)) {
			_hits.Add (proxy.entity);
			proxy.entity.HitByAttack (explosionAttack);
		}
	}

}
