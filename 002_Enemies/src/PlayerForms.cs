/*
 * Defines the player form codes and loads the player prefab from Resources once, caching it for
 * later calls.
 */
using UnityEngine;

public static class PlayerForms
{
    static GameObject _playerPrefab;
    const string BASEPATH =	"Prefabs/Player/WonderMomo";

    // Normal and Wonder form (differing forms should be even and odd numbers,
    // respectively).
    public const byte MOMOKO = 0;
    public const byte WONDER_MOMO = 1;
    public const byte MAMA = 2;
    public const byte WONDER_MAMA = 3;

    public static readonly string[] FORM_NAMES = new string[]{
        "Momoko", "Wonder Momo", "Mama", "WonderMom"
    };

    public static readonly int[] FORM_INDEX = new int[]{
        0, 1, 2, 3
    };

    /// <summary>
    /// Odd codes are Wonder forms. WONDER_MAMA is 3 and 3 % 2 is 1, while MAMA is 2 and gives 0.
    /// </summary>
    public static bool InWonderForm(byte form)
    {
        return (form % 2) == 1;
    }

    static void LoadForms()
    {
        _playerPrefab = Resources.Load(BASEPATH, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Returns the same cached prefab for every form value; AddPlayer in PlayerSpawner applies the
    /// form with SetPlayerForm after instancing.
    /// </summary>
    public static GameObject GetForm(byte form)
    {
        if (_playerPrefab == null) LoadForms();

        return _playerPrefab;
    }
}
