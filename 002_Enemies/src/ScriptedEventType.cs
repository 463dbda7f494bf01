using System;
using Enemies;

/// <summary>
/// The event classes a level script names by their type byte: the byte is the index in this table.
/// </summary>
public static class ScriptedEventType
{
	static readonly Type[] eventTypes = {
		typeof(WaitForTime), typeof(WaitForInput), typeof(FadeEffect), typeof(CurtainFallEffect),
		typeof(BGMEffect), typeof(FadeBGM), typeof(SFXEffect), typeof(PlayVoice), typeof(VFXEffect), typeof(KillFX),
		typeof(SetCameraLocked), typeof(SetCameraFollow), typeof(SetCameraShake), typeof(SetCameraShakeInterval),
		typeof(StopCameraShakeInterval), typeof(ShakeCameraInAxis), typeof(SetCameraMove), typeof(SetCameraZoom),
		typeof(PlayerEnterScene), typeof(PlayerPreEnterScene), typeof(PlayerEvent), typeof(PlayerAnimation),
		typeof(PlayerFaceDirection), typeof(PlayerHide), typeof(PlayerInvincible), typeof(PlayerJump), typeof(PlayerPose),
		typeof(PlayerReset), typeof(PlayerRestrictLevelBounds), typeof(PlayerSetHealth), typeof(SetPlayerControl),
		typeof(SetPlayerMove), typeof(PlayerForm), typeof(PlayerCredits), typeof(PlayerTokens), typeof(PlayerStats),
		typeof(SetEntityAnim), typeof(SetEntityJump), typeof(SetEntityMove), typeof(SetEntityRotate), typeof(SetEntityTurn),
		typeof(EntityDelete), typeof(WorldSetBoundaries), typeof(WorldCheckpoint), typeof(WorldStartBattle),
		typeof(WorldStartDialog), typeof(WorldStartElevator), typeof(WorldStopElevator), typeof(WorldEndLevel),
		typeof(WorldSpawnItem), typeof(ActivateStartBanner), typeof(ActivateEndBanner), typeof(ActivateSpawner),
		typeof(KillAllEnemies), typeof(SetEnemyMove), typeof(SetEnemyDamage), typeof(NatsuhikoCamera),
	};

	/// <summary>
	/// A new event of the class the byte names, or null for a byte that names none.
	/// </summary>
	public static IEvent GetTypeForEvent( byte eventType )
	{
		if( eventType >= eventTypes.Length )
		{
			return null;
		}
		return (IEvent)Activator.CreateInstance( eventTypes[eventType] );
	}
}
