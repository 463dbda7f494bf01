using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gallery: the master asset (Collections/MasterCollections) lists every art and music entry;
/// the entries the player has unlocked are kept with the save, packed into one string per type
/// under "ArtCollection" and "MusicCollection".
/// </summary>
public class GameCollection : ScriptableObject
{
	public enum CollectionType { Art, Music }

	private const char kSEPARATOR = ',';

	public List<string> ArtCollection = new List<string>();
	public List<string> MusicCollection = new List<string>();

	private static string SaveKey(CollectionType type)
	{
		return type == CollectionType.Art ? "ArtCollection" : "MusicCollection";
	}

	/// <summary>
	/// A fresh save starts with nothing unlocked; an existing one is left as it is.
	/// </summary>
	public static void SetInitialCollection()
	{
		if (!SaveManager.HasData(SaveKey(CollectionType.Art)))
			SaveManager.Save(SaveKey(CollectionType.Art), string.Empty);
		if (!SaveManager.HasData(SaveKey(CollectionType.Music)))
			SaveManager.Save(SaveKey(CollectionType.Music), string.Empty);
	}

	public static string[] UnpackCollection(string packed)
	{
		if (string.IsNullOrEmpty(packed))
			return new string[0];
		return packed.Split(kSEPARATOR);
	}

	public static string PackCollection(string[] entries)
	{
		return string.Join(kSEPARATOR.ToString(), entries);
	}

	public static string[] GetCollection(CollectionType type)
	{
		return UnpackCollection(SaveManager.Load(SaveKey(type)) as string);
	}

	public static int GetNumCollections(CollectionType type)
	{
		return GetCollection(type).Length;
	}

	/// <summary>
	/// Unlocks an entry once and writes the save. Each new entry adds its share of the collector
	/// achievement, so unlocking every entry of the master list completes it.
	/// </summary>
	public static void AddCollection(CollectionType type, string entry)
	{
		List<string> unlocked = new List<string>(GetCollection(type));
		if (unlocked.Contains(entry))
			return;

		unlocked.Add(entry);
		SaveManager.Save(SaveKey(type), PackCollection(unlocked.ToArray()));
		SaveManager.WriteToDisk();

		GameCollection master = Resources.Load<GameCollection>("Collections/MasterCollections");
		List<string> all = type == CollectionType.Art ? master.ArtCollection : master.MusicCollection;
		if (all.Contains(entry))
			AchievementManager.ReportProgress(type == CollectionType.Art ? AchievementManager.AchievementType.ArtCollector : AchievementManager.AchievementType.MusicCollector, 1f / all.Count);
	}
}
