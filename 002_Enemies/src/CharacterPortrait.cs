using UnityEngine;
using System.Collections.Generic;
using System;

/// <description>Class that stores all avaialble expressions for a character.</description>
public class CharacterPortrait : ScriptableObject
{
  public Character character;
  /// <summary>Portraits in dialog; only used if Expressions are not set.</summary>
  public List<ExpressionData> portraits = new List<ExpressionData>();
  public Dictionary<string, ExpressionData> expressions;

  public Texture2D GetPortrait(string type)
  {
    ExpressionData expression = null;

    // The dictionary takes priority when set; the list is only searched when it is null.
    if (expressions != null)
    {
      expressions.TryGetValue(type, out expression);
    }
    else
    {
      for (int i = 0; i < portraits.Count; i++)
      {
        if (portraits[i].expression.Equals(type))
        {
          expression = portraits[i];
          break;
        }
      }
    }

    if (expression != null)
    {
      // In editor or the MomoCatcher state the normal texture is always returned.
      if (Application.isPlaying && UIController.current.state != GameState.MomoCatcher)
      {
        // A player character's alternate portrait shows while her player is in Wonder form: Momo is
        // player two, Momoko player one.
        if (character == Character.Momo && PlayerSpawner.PlayerInWonderForm(Players.Two))
          return expression.altTex;
        if (character == Character.Momoko && PlayerSpawner.PlayerInWonderForm(Players.One))
          return expression.altTex;
      }

      return expression.tex;
    }
    
    // An unknown expression name yields null.
    return null;
  }

  [Serializable]
  public class ExpressionData
  {
    public string expression;
    public Texture2D tex;
    public Texture2D altTex;
  }
}
