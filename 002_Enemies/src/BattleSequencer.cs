using UnityEngine;
using System.Collections;

/// <summary>
/// A scripted battle: its enemies wait as inactive children until StartBattle, and the battle ends
/// when none of them is left.
/// </summary>
public class BattleSequencer : MonoBehaviour
{
	System.Action battleEnded;

	public void StartBattle( System.Action callback )
	{
		battleEnded = callback;
		foreach( Transform child in transform )
		{
			child.gameObject.SetActive( true );
		}
		StartCoroutine( WaitForBattleEnd() );
	}

	IEnumerator WaitForBattleEnd()
	{
		while( transform.childCount > 0 )
		{
			yield return null;
		}
		if( battleEnded != null )
		{
			battleEnded();
		}
	}
}
