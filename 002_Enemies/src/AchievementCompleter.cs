using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Completes the achievements whose goal is clearing the level being played: a level and each boss
/// in it add their watchers when they start, and when the level is cleared (GameInfo.LevelEnd) each
/// watched achievement is reported complete. Watchers added in another level are dropped.
/// </summary>
public static class AchievementCompleter
{
	private static readonly List<AchievementManager.AchievementType> watchers = new List<AchievementManager.AchievementType>();
	private static string watchedLevel;

	public static void AddAchievementWatcher(AchievementManager.AchievementType id)
	{
		if (watchedLevel != Application.loadedLevelName)
		{
			watchers.Clear();
			watchedLevel = Application.loadedLevelName;
		}
		if (!watchers.Contains(id))
			watchers.Add(id);
	}

	public static void LevelCleared()
	{
		if (watchedLevel == Application.loadedLevelName)
		{
			foreach (AchievementManager.AchievementType id in watchers)
				AchievementManager.ReportProgress(id, 1f);
		}
		watchers.Clear();
		watchedLevel = null;
	}
}
