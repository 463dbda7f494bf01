/*
 * Starts the BattleSequencer on ObjRef and finishes when the battle calls back; with no object or
 * sequencer, finishes at once.
 */
using UnityEngine;

public class WorldStartBattle : BaseEvent {
	
	public override void StartEvent () {
		if(ObjRef) {
			BattleSequencer battleSequencer = ObjRef.GetComponent<BattleSequencer>();
			if(battleSequencer) {
				battleSequencer.StartBattle(Finished);
			}
			else {
				Finished();
			}
		}
		else {
			Finished();
		}
	}
}
