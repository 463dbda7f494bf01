/*
 * Instantiates one random pickup prefab at a position, weighted by rarity and drawn from those
 * whose drop type fits the request. Init loads and caches the PickupBase of every prefab under the
 * resource folder once, and SpawnPickups calls it when needed. PopulatePickupList then filters
 * candidates before a cumulative-sum draw.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PickupSpawner 
{
	private const string cNO_WONDER_FOLDER = "Prefabs/Pickups/NoWonder";
	private const string cRESOURCE_FOLDER = "Prefabs/Pickups";

	private static GameObject[] pickupPrefabs;
	private static GameObject[] noWonderPrefabs;

	public static void Init()
	{
		// load all prefabs into a hash table, for simple access/sorting later
		if (pickupsLoaded) return;

		Object[] prefabs = Resources.LoadAll(cRESOURCE_FOLDER, typeof(GameObject));
		validPickups = new List<PickupBase>(prefabs.Length);
		for (int i = 0; i < prefabs.Length; ++i)
		{
			PickupBase p = (prefabs[i] as GameObject).GetComponent<PickupBase>();
			validPickups.Add(p);
		}


		activeRarityPickups = new List<PickupBase>();
		pickupsLoaded = true;
	}

	private static bool pickupsLoaded = false;
	private static List<PickupBase> validPickups; 
	private static List<PickupBase> activeRarityPickups;
	private static float activeRaritySum;


	private static DropTypes noWonderDropTable = DropTypes.Tokens | DropTypes.BasicHeal | DropTypes.FullHeal | DropTypes.Orb;

	public static void SpawnPickups(Vector3 pos, DropTypes inTypes)
	{
		if (!pickupsLoaded)
			Init();


		// When no player is in wonder form, an Any request drops the noWonderDropTable types.
		if (!PlayerSpawner.PlayerInWonderForm(Players.Any) && inTypes == DropTypes.Any)
			inTypes &= ~noWonderDropTable;


		// don't do anything
		if (inTypes == DropTypes.None) return;

		PopulatePickupList(inTypes);

		if (activeRarityPickups.Count == 0) return;

		// For rarities 1 and 3 the sum is 4: a draw of 0.5 picks the first (below 1) and 2.0 picks
		// the second (below 4).
		float sel = Random.Range(0f, activeRaritySum);
		float lastSum = 0f;
		PickupBase drop = activeRarityPickups[0];
		for (int i = 0; i < activeRarityPickups.Count; ++i)
		{
			lastSum += activeRarityPickups[i].rarity;
			if (sel < lastSum)
			{
				drop = activeRarityPickups[i];
				break;
			}
		}

		Object.Instantiate(drop, pos, Quaternion.identity);
	}
	
	private static void PopulatePickupList(DropTypes inTypes)
	{
		activeRarityPickups.Clear();
		activeRaritySum = 0;
		for (int i = 0; i < validPickups.Count; ++i)
		{
			DropTypes t = validPickups[i].dropType;
			// A prefab qualifies only if every bit of its dropType is in the request.
			if ((t & inTypes) == t)
			{
				activeRarityPickups.Add(validPickups[i]);
				activeRaritySum += validPickups[i].rarity;
			}
		}
	}
}
