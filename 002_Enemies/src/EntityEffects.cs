using UnityEngine;

/// <summary>
/// Serializable so Unity saves these fields and shows them in the inspector.
/// </summary>
[System.Serializable]
public class EntityEffects
{
    public EntityEffect land;
    public EntityEffect jump;
    public GameObject inAir;
    public GameObject spawn;

    // `if (effects)` is true only if non-null.
    public static implicit operator bool(EntityEffects effects)
    {
        return !object.ReferenceEquals(effects, null);
    }
}
