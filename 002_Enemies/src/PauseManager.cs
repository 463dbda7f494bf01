using System.Collections.Generic;

/// <summary>
/// Game pause by entity group: each group has one bit, and a group is paused while its bit is set.
/// Pausing does not touch Time.timeScale; each entity checks IsPaused for its own group, and the
/// registered handlers are told the whole mask each time it changes.
/// </summary>
public static class PauseManager
{
	[System.Flags]
	public enum EntityMask : ushort
	{
		None = 0,
		Player = 1 << 0,
		MainPlayers = Player,
		playerMover = Player,
		Spawned = Player,
		Enemy = 1 << 1,
		Enemies = Enemy,
		FGEnemies = 1 << 2,
		Boss = 1 << 3,
		Bosses = Boss,
		Projectiles = 1 << 4,
		EnemyProjectiles = Projectiles,
		Pickups = 1 << 5,
		Items = Pickups,
		Effects = 1 << 6,
		Animations = 1 << 7,
		UI = 1 << 8,
		WonderHoop = 1 << 9,
		Cinematic = 1 << 10,
		environment = 1 << 11,
		BG_CONTENT = environment,
		MIDGROUND_CONTENT = 1 << 12,
		Traps = 1 << 13,
		Turrets = Traps,
		SpecialTime = 1 << 14,
		// Set only by a pause of everything.
		Unpausable = 1 << 15,
		everything = 0xFFFF,
		Everything = everything,
		All = everything,
		AllEntities = everything,
	}

	static EntityMask pauseMask = EntityMask.None;
	static List<System.Action<ushort>> handlers = new List<System.Action<ushort>>();

	public static EntityMask mask
	{
		get { return pauseMask; }
	}

	/// <summary>True while every group in the given mask is paused.</summary>
	public static bool IsPaused(EntityMask entities)
	{
		return (pauseMask & entities) == entities;
	}

	/// <summary>Adds the given groups to the paused ones.</summary>
	public static void PauseEntities(EntityMask entities)
	{
		pauseMask |= entities;
		NotifyHandlers();
	}

	public static void UnpauseAll()
	{
		pauseMask = EntityMask.None;
		NotifyHandlers();
	}

	public static void RegisterPauseHandler(System.Action<ushort> handler)
	{
		if (!handlers.Contains(handler))
			handlers.Add(handler);
	}

	public static void UnregisterPauseHandler(System.Action<ushort> handler)
	{
		handlers.Remove(handler);
	}

	public static void ClearHandlers()
	{
		handlers.Clear();
	}

	static void NotifyHandlers()
	{
		// A copy, as handlers may unregister themselves while being told.
		foreach (System.Action<ushort> handler in handlers.ToArray())
			handler((ushort)pauseMask);
	}
}
