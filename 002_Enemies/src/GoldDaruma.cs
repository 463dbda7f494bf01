using Enemies;
using UnityEngine;

/// <summary>
/// Appears only by chance.
/// </summary>
public class GoldDaruma : Enemy
{
    public float spawnChance = 0.33f;

    protected override void Awake()
    {
        float value = UnityEngine.Random.value;
        // With spawnChance = 0.33, roughly two in three spawns are destroyed.
        if (value > spawnChance)
            Destroy(gameObject);
        base.Awake();
    }
}
