using Enemies;
using UnityEngine;

/// <summary>
/// Appears only by chance.
/// </summary>
public class GoldDaruma : Enemy
{
    public float ࣅ = 0.33f;

    protected override void Awake()
    {
        float value = UnityEngine.Random.value;
        // With ࣅ = 0.33, roughly two in three spawns are destroyed.
        if (value > ࣅ)
            Destroy(gameObject);
        base.Awake();
    }
}
