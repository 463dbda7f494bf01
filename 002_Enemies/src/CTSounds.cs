/*
 * Maps each tower action to its sound name by the enum's numeric value and plays it, optionally at
 * a position.
 */
using UnityEngine;

public static class CTSounds
{
    public enum Actions
    {
        Destroy = 0,
        GetHit = 1,
        Rise = 2,
        Shoot = 3,
    }

    /// <summary>
    /// The order must match Actions, because the index is the enum value cast to int, from 0 to 3.
    /// </summary>
    static string[] actionSfxs = new string[]
    {
        "Enemy_CrystalTower_destroy",
        "Enemy_CrystalTower_gethit",
        "Enemy_CrystalTower_Rise",
        "Enemy_CrystalTower_shoot",
    };

    public static void PlaySound(Actions sfxType)
    {
        SoundPlayer.PlaySound(actionSfxs[(int)sfxType]);
    }

    public static void PlaySound(Actions sfxType, Vector3 position)
    {
        SoundPlayer.PlaySound(actionSfxs[(int)sfxType], position);
    }
}
