/*
 * Creates player attack objects from prefabs that load from Resources on first use and stay cached
 * in static fields. SpawnHoop makes a new hoop on every call. Spawn recycles a fixed pool per
 * player, reusing deactivated projectiles and instancing new ones only into empty slots.
 */
using System;
using UnityEngine;

public static class PlayerProjectile
{
    /// <summary>
    /// Caps each player's pool: when all three slots hold active projectiles, Spawn returns null.
    /// </summary>
    const int POOL_SIZE = 3;
    const string PATH =	"Prefabs/Player/Projectile";
    const string HOOP = "Prefabs/Player/WonderHoop";
    const string HOOP_2P = "Prefabs/Player/WonderHoop_2P";

    static GameObject _projectile_0 = null;
    static GameObject _projectile_1 = null;
    static GameObject[] _projectilePool_0 = new GameObject[POOL_SIZE];
    static GameObject[] _projectilePool_1 = new GameObject[POOL_SIZE];

    static GameObject _hoop_P1 = null;
    static GameObject _hoop_P2 = null;

    /// <summary>
    /// Any value other than One or Two falls to the default case and gets player one's hoop. The
    /// hoop starts at the world origin.
    /// </summary>
    public static WonderHoop SpawnHoop(Players who = Players.One)
    {
        switch (who)
        {
            case Players.One:
            {
                if (_hoop_P1 == null)
                {
                    _hoop_P1 = Resources.Load(HOOP, typeof(GameObject)) as GameObject;
                }
                GameObject newHoop = UnityEngine.Object.Instantiate(_hoop_P1,
                                                                    Vector2.zero,
                                                                    Quaternion.identity) as GameObject;
                return newHoop.GetComponent<WonderHoop>();
            }

            case Players.Two:
            {
                if (_hoop_P2 == null)
                {
                    _hoop_P2 = Resources.Load(HOOP_2P, typeof(GameObject)) as GameObject;
                }
                GameObject newHoop = UnityEngine.Object.Instantiate(_hoop_P2,
                                                                    Vector2.zero,
                                                                    Quaternion.identity) as GameObject;
                return newHoop.GetComponent<WonderHoop>();
            }
            
            default:
            {
                if (_hoop_P1 == null)
                {
                    _hoop_P1 = Resources.Load(HOOP, typeof(GameObject)) as GameObject;
                }
                GameObject newHoop = UnityEngine.Object.Instantiate(_hoop_P1,
                                                                    Vector2.zero,
                                                                    Quaternion.identity) as GameObject;
                return newHoop.GetComponent<WonderHoop>();
            }
        }
    }

    /// <summary>
    /// Players.One uses the first prefab and pool; every other value, Players.Any included, uses
    /// the second.
    /// </summary>
    public static GameObject Spawn(Players who)
    {
        GameObject rep;

        if (who == Players.One)
        {
            if (_projectile_0 == null)
            {
                _projectile_0 = Resources.Load(PATH, typeof(GameObject)) as GameObject;
            }
            rep = _projectile_0;
        }
        else
        {
            if (_projectile_1 == null)
            {
                _projectile_1 = Resources.Load("Prefabs/Player/Projectile_2P", typeof(GameObject)) as GameObject;
            }
            rep = _projectile_1;
        }

        // New and reused projectiles both appear at the player's current position.
        Transform PlayerTransform = PlayerSpawner.GetPlayer(who).transform;
        GameObject[] pool = (who == Players.One) ?
            _projectilePool_0 : _projectilePool_1;
        
        if (PlayerTransform != null)
        {
            // Slots are scanned in order and the first usable one wins. For example, with slot 0
            // active, slot 1 inactive and slot 2 empty, slot 1 is reactivated and slot 2 stays
            // empty.
            for (int i = 0; i < pool.Length; i++)
            {
                // Unity's equality check treats a destroyed object as null, so the slot of a
                // destroyed projectile gets a new instance.
                if (pool[i] == null)
                {
                    GameObject newAtk = UnityEngine.Object.Instantiate (rep,
                                                                        PlayerTransform.position,
                                                                        Quaternion.identity) as GameObject;
                    pool[i] = newAtk;
                    
                    return newAtk;
                }
                
                if (pool[i].activeSelf == false)
                {
                    pool[i].SetActive(true);
                    pool[i].transform.position = PlayerTransform.position;
                    return pool[i];
                }
            }
        }
        
        // Reached when every slot holds an active projectile or the player has no transform.
        return null;
    }
}
