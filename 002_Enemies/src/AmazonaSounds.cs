/*
 * Maps Amazona's actions and voice categories to sound names and plays them through SoundPlayer.
 * The action table is an array indexed by the Actions enum, and each Setup method overwrites
 * entries in it for a boss variant. The robot variant also rewrites the voice-path arrays in
 * place. Because all tables are static, whichever setup ran last decides what every later call
 * plays.
 */
using UnityEngine;

public static class AmazonaSounds
{
  public static void PlaySound(Actions action)
  {
    // The cast relies on Sounds listing names in the same order as the Actions members; both have
    // eleven entries.
    SoundPlayer.PlaySound(Sounds[(int)action]);
  }

  /// <summary>
  /// Picks a random clip from the array matching the type; a type with no case plays nothing.
  /// </summary>
  public static void PlayVoice(voiceType type)
  {
    // A voice that is already playing is never interrupted; the new request is dropped, not
    // queued.
    if (SoundPlayer.IsVoicePlaying())
      return;
    // For scene indexes above 23, every type but OGHit is silenced.
    if (Application.loadedLevel > 23 && type != voiceType.OGHit)
      return;

    switch (type)
    {
      case voiceType.Attack:
        // Random.Range with integer bounds excludes the upper bound, so each index is valid for
        // its array.
        SoundPlayer.PlayVoice(SAmazonaAttack[Random.Range(0, SAmazonaAttack.Length)]);
        break;

      case voiceType.Dash:
        SoundPlayer.PlayVoice(SAmazonaDash[Random.Range(0, SAmazonaDash.Length)]);
        break;

      case voiceType.Hit:
        // Only about 35 percent of Hit requests play a line.
        if (Random.Range(0.0f, 1.0f) < 0.35)
          SoundPlayer.PlayVoice(SAmazonaHit[Random.Range(0, SAmazonaHit.Length)]);
        break;

      case voiceType.Jump:
        SoundPlayer.PlayVoice(SAmazonaJump[Random.Range(0, SAmazonaJump.Length)]);
        break;

      case voiceType.Shoot:
        SoundPlayer.PlayVoice(SAmazonaShoot[Random.Range(0, SAmazonaShoot.Length)]);
        break;

      case voiceType.Taunt:
        SoundPlayer.PlayVoice(AmazonaTaunt[Random.Range(0, AmazonaTaunt.Length)]);
        break;

      case voiceType.OGHit:
        SoundPlayer.PlayVoice(OGAmazonaHit[Random.Range(0, OGAmazonaHit.Length)]);
        break;
    }
  }

  public enum Actions { Dash, GetHit, Shoot, Electrocuted, Jump, Land, Slice, Fly, TripleShot, ForceHit, TransformBack }

  #region DatabankSetups
  /// <summary>
  /// Overwrites only the first seven actions; Fly, TripleShot, ForceHit and TransformBack keep
  /// whatever a previous setup left.
  /// </summary>
  public static void SetupAmazona()
  {
    Sounds[(int)Actions.Dash] = "amazona_dash";
    Sounds[(int)Actions.GetHit] = "amazona_gethit";
    Sounds[(int)Actions.Shoot] = "amazona_shoot";
    Sounds[(int)Actions.Electrocuted] = "boss_amazona_electrocuted";
    Sounds[(int)Actions.Jump] = "boss_amazona_jump";
    Sounds[(int)Actions.Land] = "boss_amazona_land";
    Sounds[(int)Actions.Slice] = "amazona_slice";
  }

  private static void ReplaceRoboSound(string[] _databank)
  {
    for (int i = 0; i < _databank.Length; i++)
      _databank[i] = _databank[i].Replace("Akiho/Akiho", "RoboAkiho/RoboAkiho");
  }

  public static void SetupRAmazona()
  {
    Sounds[(int)Actions.Dash] = "amazona_dash";
    Sounds[(int)Actions.GetHit] = "amazona_gethit";
    Sounds[(int)Actions.Shoot] = "robo_amazona_shoot";
    Sounds[(int)Actions.Electrocuted] = "boss_amazona_electrocuted";
    Sounds[(int)Actions.Jump] = "robo_amazona_jump";
    Sounds[(int)Actions.Land] = "boss_amazona_land";
    Sounds[(int)Actions.Slice] = "robo_amazona_two_projectiles";
    Sounds[(int)Actions.Fly] = "robo_amazona_fly";
    Sounds[(int)Actions.TripleShot] = "robo_amazona_shoot_triple";

    ReplaceRoboSound(SAmazonaShoot);
    ReplaceRoboSound(SAmazonaDash);
    ReplaceRoboSound(SAmazonaHit);
    ReplaceRoboSound(AmazonaTaunt);
    ReplaceRoboSound(SAmazonaJump);
    ReplaceRoboSound(SAmazonaAttack);
  }

  /// <summary>
  /// Unlike the robot setup, this leaves the voice arrays untouched, and it is the only setup that
  /// fills ForceHit and TransformBack.
  /// </summary>
  public static void SetupTAmazona()
  {
    Sounds[(int)Actions.Dash] = "amazona_dash";
    Sounds[(int)Actions.GetHit] = "amazona_gethit";
    Sounds[(int)Actions.Shoot] = "amazona_shoot";
    Sounds[(int)Actions.Electrocuted] = "boss_amazona_electrocuted";
    Sounds[(int)Actions.Jump] = "true_amazona_super_jump";
    Sounds[(int)Actions.Land] = "boss_amazona_land";
    Sounds[(int)Actions.Slice] = "robo_amazona_two_projectiles";
    Sounds[(int)Actions.Fly] = "robo_amazona_fly";
    Sounds[(int)Actions.TripleShot] = "robo_amazona_shoot_triple";
    Sounds[(int)Actions.ForceHit] = "true_amazona_forcefield_hit";
    Sounds[(int)Actions.TransformBack] = "true_amazona_transform_back";
  }
  #endregion

  /// <summary>
  /// Defaults used before any setup runs; position i belongs to Actions member i.
  /// </summary>
  private static string[] Sounds = new string[]
    {
      "amazona_dash", 
      "amazona_gethit",
      "amazona_shoot",
      "boss_amazona_electrocuted",
      "boss_amazona_jump",
      "boss_amazona_land",
      "amazona_slice",
      "robo_amazona_fly", 
      "robo_amazona_shoot_triple", // TripleShot
      "true_amazona_forcefield_hit",
      "true_amazona_transform_back",
    };

  private static string[] SAmazonaHit = new string[]
    {
      "Akiho/Akiho_002_T1",
      "Akiho/Akiho_002_T2",
      "Akiho/Akiho_002_T3",
      "Akiho/Akiho_002_T4",
      "Akiho/Akiho_002_T5",
      "Akiho/Akiho_002_T6",
      "Akiho/Akiho_002_T7",
      "Akiho/Akiho_002_T8",
    };

  private static string[] SAmazonaAttack = new string[]
    {
      "Akiho/Akiho_001_T3",
      "Akiho/Akiho_001_T7",
    };

  private static string[] SAmazonaDash = new string[]
    {
      "Akiho/Akiho_006",
      "Akiho/Akiho_011",
    };

  private static string[] AmazonaTaunt = new string[]
    {
      "Akiho/Akiho_005",
      "Akiho/Akiho_007",
      "Akiho/Akiho_008",
      "Akiho/Akiho_010",
    };
  
  private static string[] SAmazonaJump = new string[]
    {
      "Akiho/Akiho_001_T2",
      "Akiho/Akiho_001_T5",
    };

  private static string[] SAmazonaShoot = new string[]
    {
      "Akiho/Akiho_001_T6", 
      "Akiho/Akiho_001_T1",
    };

  // What TrueAmazona says when transitioning
  private static string[] OGAmazonaHit = new string[]
    {
      "TrueAmazona/TrueAmazona_004",
      "TrueAmazona/TrueAmazona_007",
      "TrueAmazona/TrueAmazona_003",
      "TrueAmazona/TrueAmazona_005",
    };
}
