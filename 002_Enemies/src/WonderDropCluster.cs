/*
 * Replaces itself on Awake with random wonder drops at its position, one of them possibly a heart.
 */
using UnityEngine;

// spawns a cluster of wonder drops, possibly including a single heart

public class WonderDropCluster : PickupBase
{
	public GameObject wonderDrop;
	public GameObject heartDrop;
	public int minDrops = 4;
	public int maxDrops = 7;

	public float heartChance = .5f;

	protected override void Awake()
	{
		bool needHeart = Random.value <= heartChance;
		// The integer Random.Range excludes its maximum, hence the +1.
		for (int i = 0, ct = Random.Range(minDrops, maxDrops + 1); i < ct; ++i)
		{
			if (needHeart) 
			{
				Object.Instantiate(heartDrop, transform.position, Quaternion.identity);
				needHeart = false;
			} 
			else
				Object.Instantiate(wonderDrop, transform.position, Quaternion.identity);
		}
		Object.Destroy(this.gameObject);

	}

}
