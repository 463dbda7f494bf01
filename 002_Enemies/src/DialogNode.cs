using UnityEngine;

/// <description>Data containing an individual message in dialog. Used to display
///              a single character's message onscreen.</description>
public class DialogNode : ScriptableObject
{
  /// <summary>Character whose protrait is displayed.</summary>
  public Character character;
  /// <summary>Portrait of the character speaking.</summary>
  public string portraitType;
  private Texture2D loadedPortrait;
  /// <summary>Character whose portrait is displayed in Intercom Dialog.</summary>
  public Character iCharacter;
  /// <summary>Portrait of the character speaking in Intercom Dialog.</summary>
  public string iPortraitType;
  private Texture2D iLoadedPortrait;
  /// <summary>Text to be displayed in the dialog box in the selected language
  ///          file.</summary>
  public string dialogText;
  /// <summary>Text to be displayed by Intercom</summary>
  public string intercomText;
  /// <summary>Identifier of the voice clip to be played with the message text.
  ///          One blip is played for every letter of text that is displayed,
  ///          activated by this.</summary>
  public byte blipType = 1;
  /// <summary>Identifier for a possible delay to be used after text has been
  ///          fully displayed. If 0, no delay, if negative, wait for input, else,
  ///          delay for the provided time.</summary>
  public float addDelay = 1.5f;
  /// <summary>The rate at which the text is displayed. If 0, instant display.
  ///          If negative, change rate from default. A positive value is an
  ///          absolute rate. If left negative, rate will match the value of the
  ///          default when the dialog was created.</summary>
  public float textRate = -1f;
  /// <summary>The facial animation that accompanies the character talking.</summary>
  public int faceType = 1;

  public DialogNode next;
  /// <summary>Voice clip played with the message, if any.</summary>
  public string voiceClip;
  /// <summary>Player flags the node is shown for; nodes sharing no bit with
  ///          GameInfo.PlayerFlags are skipped.</summary>
  public int flags;
  /// <summary>Side the dialog bubble opens on: 1 or -1.</summary>
  public int time = 1;

  /// <summary>
  /// Cached after first load; a null result is not cached, so missing portraits are looked up again
  /// on every access.
  /// </summary>
  public Texture2D Portrait
  {
    get
    {
      if (loadedPortrait == null)
      {
        // No portrait asset for the character gives null and leaves the cache empty.
        CharacterPortrait cPortrait = PortraitList.GetPortrait(character);
        if (cPortrait == null)
          return null;
        else
          loadedPortrait = cPortrait.GetPortrait(portraitType);

        return loadedPortrait;
      }
      else
        return loadedPortrait;
    }
  }

  /// <summary>
  /// Same lazy cache as Portrait, for the intercom character and portrait type.
  /// </summary>
  public Texture2D Intercom
  {
    get
    {
      if (iLoadedPortrait == null)
      {
        CharacterPortrait cPortrait = PortraitList.GetPortrait(iCharacter);
        if (cPortrait == null)
          return null;
        else
          iLoadedPortrait = cPortrait.GetPortrait(iPortraitType);

        return iLoadedPortrait;
      }
      else
        return iLoadedPortrait;
    }
  }

  /// <summary>
  /// Looked up on every access, so a language change takes effect immediately.
  /// </summary>
  public string Text { get { return Localizer.GetLocalizedString(dialogText); } }
}
