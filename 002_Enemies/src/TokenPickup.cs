using UnityEngine;

// pickup to increase the players active token count
public class TokenPickup : PickupBase
{
	protected override void PickedUp(PlayerController player)
	{
		// The token is granted before the base plays the sound and starts the transfer.
		player.AddToken();

		base.PickedUp(player);
	}
}
