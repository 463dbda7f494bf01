/*
 * Sets the level bounds from Value, then finishes at once.
 */
using UnityEngine;

public class WorldSetBoundaries : BaseEvent {
	
	public override void StartEvent() {
		LevelInfo.instance.levelBounds.SetBounds(Value);
		Finished();
	}
}
