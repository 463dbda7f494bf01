using UnityEngine;

/// <summary>Plays any sound from an animation.</summary>
public class AnimSoundPlayer : MonoBehaviour
{
  public string[] sounds;

  /// <summary>
  /// Called from animation events; the index must lie within sounds, or the array access throws.
  /// </summary>
  public void PlaySound(int index)
  {
    SoundPlayer.PlaySound(sounds[index]);
  }
}
