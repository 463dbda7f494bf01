using UnityEngine;
using System.Collections.Generic;

/// <description>Just a list of all character portraits and all of their 
///              available expressions. All values are cached at runtime
///              for better performance.
/// </description>
public static class PortraitList
{
  private static Dictionary<Character, CharacterPortrait> portraits;

  private static void Load()
  {
    // Loads every CharacterPortrait asset once; Add throws if two assets share a character.
    Object[] _portraits = Resources.LoadAll("Portraits/Portrait Info", typeof(CharacterPortrait));

    portraits = new Dictionary<Character, CharacterPortrait>();
    for (int i = 0; i < _portraits.Length; i++)
    {
      CharacterPortrait entry = (CharacterPortrait)_portraits[i];
      portraits.Add(entry.character, entry);
    }
  }

  /// <summary>Retreives Character Portrait info. Loads data into memory if
  ///          not already done so.</summary>
  public static CharacterPortrait GetPortrait(Character c)
  {
    // Loading is lazy and cached for the rest of the session.
    if (portraits == null) Load();

    CharacterPortrait cPortrait = null;
    // Characters without an asset return null.
    portraits.TryGetValue(c, out cPortrait); 
    return cPortrait;
  }
}
