/*
 * Walks a linked chain of dialog nodes, starting from the node that Init looks up by Target. Each
 * node whose flags match the player's is shown on the HUD, and the rest are skipped. The HUD's
 * completion callback then moves on to the next node. Reaching the end of the chain finishes the
 * event and hides the dialog.
 */
using UnityEngine;

/// <summary>
/// Plays a chain of dialog nodes starting from the node named by Target.
/// </summary>
public class WorldStartDialog : BaseEvent
{
	public DialogNode node;

	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		node = DialogTable.GetDialogNode(Target);
	}
	
	public override void StartEvent ()
	{
		PlayDialog();
	}
	
	void PlayDialog() {
		// A node shows only if its flags share a bit with GameInfo.PlayerFlags, e.g. 0b0100 &
		// 0b0110 gives 0b0100, which is above zero.
		if(node && (node.flags & GameInfo.PlayerFlags) > 0) {
			GameHUDBase gameHud = GameUI.instance as GameHUDBase;
			gameHud.PlayDialog(node, node.time, AdvanceDialog);
		}
		else {
			AdvanceDialog();
		}
	}
	
	void AdvanceDialog() {
		// A null node or one without next ends the chain.
		if(!node || node.next == null) {
			Finished();
			return;
		}
		
		node = node.next;
		PlayDialog();
	}
	
	public override void Finished()
	{
		base.Finished ();
		GameHUDBase gameHud = GameUI.instance as GameHUDBase;
		if(gameHud) {
			gameHud.HideDialog();
		}
	}
}
