/*
 * Spawns player visual effects by action. Each PlayerEffectsActions value indexes a prefab path,
 * all prefabs load from Resources on the first PlayEffect call, and every call instantiates a new
 * copy.
 */
using UnityEngine;

public static class PlayerEffects
{
    const string BASEPATH = "FX/Player/";
    public enum PlayerEffectsActions
    {
        Jump, Land, Shoot, StandingKick, JumpKick, LowKick, AirSplits,
        SplitsKick, Typhoon, Pose, Depower, TyphoonVFX
    }

    /// <summary>
    /// Keep these paths in the same order as PlayerEffectsActions, because the enum's integer value
    /// is the index: Shoot, value 2, loads the third path.
    /// </summary>
    private static readonly string[] PEAURIS = {
        BASEPATH + "Fx_Momo_Jump",
        BASEPATH + "Fx_Momo_Land",
        BASEPATH + "Fx_Wonder_Wave_Flash",
        BASEPATH + "Fx_Momo_St_Kick_Arc",
        BASEPATH + "Fx_Momo_Jump_Kick_Arc",
        BASEPATH + "Fx_Momo_Crouching_Kick_Arc",
        BASEPATH + "Fx_Momo_Splits_Kick_Arc",
        BASEPATH + "Fx_Momo_Splits_KickGr_Arc",
        BASEPATH + "Fx_Momo_Typhoon",
        BASEPATH + "Fx_Pose_1_Trigger",
        BASEPATH + "Fx_Momo_Depower",
        BASEPATH + "Fx_Typhoon_Booster_Trigger"
    };
    static GameObject[] effectPrefabs = null;

    static void Load()
    {
        effectPrefabs = new GameObject[PEAURIS.Length];

        for (int i = 0; i < PEAURIS.Length; i++)
        {
            effectPrefabs[i] = Resources.Load (PEAURIS[i], typeof(GameObject)) as GameObject;
        }
    }

    public static GameObject PlayEffect(PlayerEffectsActions what, Vector2 location)
    {
        return PlayEffect(what, location, Quaternion.identity);
    }

    public static GameObject PlayEffect(PlayerEffectsActions what, Vector2 location, Quaternion rotation)
    {
        // A null array means nothing has loaded yet. After that, the loaded array is reused for
        // all later calls.
        if (effectPrefabs == null) Load();

        GameObject prefab = UnityEngine.Object.Instantiate(effectPrefabs[(int) what],
                                                           location,
                                                           rotation)
                                                           as GameObject;
        return prefab;
    }
}
