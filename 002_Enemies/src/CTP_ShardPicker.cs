/*
 * Gives each shard a random sprite from shards and a uniform random scale from 0.5 to 1.
 */
using UnityEngine;

public class CTP_ShardPicker : MonoBehaviour {

	public Sprite[] shards;

	void Start ()
	{
		GetComponent<SpriteRenderer>().sprite = shards[Random.Range(0, shards.Length)];
		float scalar = Random.Range(0.5f, 1f);
		transform.localScale = new Vector3(scalar, scalar);
	}
	
	void Update ()
	{
	
	}
}
