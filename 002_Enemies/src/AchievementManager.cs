/*
 * Keeps one progress record per achievement type, saved as a list through SaveManager and mirrored
 * into two maps: completed ids, and in-progress fractions. Load must run before the maps are used,
 * and ReportProgress runs it itself while the completed map is still null. Progress is a fraction
 * where 1 means done. Each report adds to the stored fraction, sends it to the Social API as a
 * percentage, and moves the id into the completed map once it reaches 1. Save writes the list
 * back, and Reset wipes it and loads again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

public static class AchievementManager {
    public enum AchievementType {
        AceFighter,
        TauntAndGo,
        AnOrdinaryGirl,
        SciFiHero,
        ShesGotThePower,
        GottaSplit,
        HardcoreTraining,
        Chain10,
        Chain30,
        CoinCollector,
        ArtCollector,
        MusicCollector,
        WatermelonParty,
        Gotcha,
        WonderWin,
        OneCreditWonder,
        /// <summary>
        /// MAX is not an achievement but the count of real entries, and it bounds every loop that
        /// builds the list, so new types go before it.
        /// </summary>
        MAX
    }

    /// <summary>
    /// One saved record, serialized by hand through ISerializable. A field added here must also be
    /// written in GetObjectData and read in the serialization constructor under the same key.
    /// </summary>
    [Serializable()]
    public class Achievement : ISerializable {
        public AchievementType id;
        public string appStoreID;
        public string steamID;
        public string googleID;
        public float progress;

        public Achievement(AchievementType _id) {
            id = _id;
            // Only the App Store identifier is set here, so steamID and googleID start out null.
            appStoreID = GetAchievementIdentifier(_id);
            progress = 0;
        }

        /// <summary>
        /// Used for unserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public Achievement(SerializationInfo info, StreamingContext ctxt) {
            id = (AchievementType)(int)info.GetValue("id", typeof(AchievementType));
            // appStoreID comes from the save rather than from GetAchievementIdentifier, so a
            // changed identifier only reaches records that are built fresh.
            appStoreID = info.GetString("appStoreID");
            steamID = info.GetString("steamID");
            googleID = info.GetString("googleID");
            progress = info.GetSingle("progress");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
            info.AddValue("id", id);
            info.AddValue("appStoreID", appStoreID);
            info.AddValue("steamID", steamID);
            info.AddValue("googleID", googleID);
            info.AddValue("progress", progress);
        }

        /// <summary>
        /// Progress above 1 also counts as complete, which happens when a report overshoots.
        /// </summary>
        public bool isComplete {
            get {
                return progress >= 1f;
            }
        }
    }

    const string saveKey = "AchievementList";
    /// <summary>
    /// Load puts each entry of the list into one of these two maps: completed ones map to true, and
    /// the rest map to their progress fraction.
    /// </summary>
    public static Dictionary<AchievementType, bool> completed;
    public static Dictionary<AchievementType, float> current;
    /// <summary>
    /// ReportProgress looks entries up by position, so entry i must hold the achievement whose enum
    /// value is i. InitializeAchievements and the padding in Load both add entries in enum order.
    /// </summary>
    public static List<Achievement> achievements;

    /// <summary>
    /// Restores the saved list, or builds a fresh one when no save exists or it will not load, then
    /// splits entries into completed and in-progress maps. A list saved by a version with fewer
    /// achievements gets fresh entries for the ones added since.
    /// </summary>
    public static void Load() {
        Debug.Log("Loading achievement manager");

        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // On iOS, Game Center shows its own banner when an achievement completes.
            UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        }
        if (SaveManager.HasData(saveKey)) {
            achievements = (List<Achievement>)SaveManager.Load(saveKey);
            if (achievements != null) {
                Debug.Log("Loaded " + achievements.Count + " achievements from save");
                // Example: a save with 14 entries, with MAX at 16, gets new entries for values 14
                // and 15, appended in order so that list position still matches the enum value.
                for (int i = achievements.Count; i < (int)AchievementType.MAX; i++) {
                    achievements.Add(new Achievement((AchievementType)i));
                }
            } else {
                InitializeAchievements();
            }
        } else {
            InitializeAchievements();
        }

        // Both maps are rebuilt from scratch on every Load, so anything held only in the maps is
        // replaced by what the list holds.
        completed = new Dictionary<AchievementType, bool>();
        current = new Dictionary<AchievementType, float>();

        foreach (var achievement in achievements) {
            if (achievement.isComplete) {
                // Completed achievements are sent to the Social API again at 100 percent on every
                // load.
                Social.ReportProgress(achievement.appStoreID, 100, (bool success) => { Debug.Log("Reported Acheivement: " + success); });
                completed.Add(achievement.id, true);
            } else {
                // Unfinished entries go into the in-progress map, including ones still at 0, so a
                // later report adds to the saved progress.
                current.Add(achievement.id, achievement.progress);
            }
        }
    }

    private static void InitializeAchievements() {
        achievements = new List<Achievement>();

        for (int i = 0; i < (int)AchievementType.MAX; i++) {
            achievements.Add(new Achievement((AchievementType)i));
        }
        Debug.Log("Created new achievements");
    }

    public static void Save() {
        // Only stores the list; ReportProgress changes progress in memory and does not call this.
        SaveManager.Save(saveKey, achievements);
    }

    public static void Reset() {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements((bool success) => { Debug.Log("Reset acheivements: " + success); });
        }
        if (completed != null) {
            completed.Clear();
        }
        if (achievements != null) {
            achievements.Clear();
        }
        // The saved list is deleted first so that Load starts over instead of reading it back.
        SaveManager.Delete(saveKey);
        Load();
    }

    public static void ReportProgress(AchievementType id, float progress) {
        // Reports made while signed out of the social service, or while the game type is the pause
        // value, are dropped rather than queued, and that progress is lost.
        if (!Social.localUser.authenticated || GameInfo.isPaused) {
            return;
        }
        // Autoload if not yet done
        if (completed == null) {
            Load();
        }
        // Completed ids are never reported again from here.
        if (completed.ContainsKey(id)) {
            return;
        }

        float currentStatus = 0;
        // Indexed by enum value, which relies on the list order kept by Load.
        Achievement achievement = achievements[(int)id];

        if (current.TryGetValue(id, out currentStatus)) {
            // Example: CoinCollector at 0.75 plus 0.125 gives 0.875, which is sent as 87.5
            // percent. The next 0.125 gives 1.0, which moves the id to the completed map and sends
            // 100.
            currentStatus += progress;
            if (currentStatus >= 1) {
                // Completed, remove from in-progress acheivements
                current.Remove(id);
                completed.Add(id, true);

                string appStoreID = achievement.appStoreID;
                // The sum is not clamped, so 0.9 plus 0.25 is stored as 1.15 and sent as 115
                // percent.
                double percentComplete = (double)currentStatus * 100f;
                Social.ReportProgress(appStoreID, percentComplete, delegate(bool success) {
                    Debug.Log("Reported Acheivement: " + success);
                });
                achievement.progress = currentStatus;
            } else {
                string appStoreID = achievement.appStoreID;
                double percentComplete = (double)currentStatus * 100f;
                Social.ReportProgress(appStoreID, percentComplete, delegate(bool success) {
                    Debug.Log("Reported Acheivement: " + success);
                });
                achievement.progress = currentStatus;
                current[id] = currentStatus;
            }
        } else {
            // First progress for this id: it is sent and stored as it is, and completes the
            // achievement when it reaches 1.
            currentStatus = progress;
            string appStoreID = achievement.appStoreID;
            double percentComplete = (double)currentStatus * 100f;
            Social.ReportProgress(appStoreID, percentComplete, delegate(bool success) {
                Debug.Log("Reported Acheivement: " + success);
            });
            achievement.progress = currentStatus;
            if (currentStatus >= 1) {
                completed.Add(id, true);
            } else {
                current.Add(id, currentStatus);
            }
        }
    }

    private static string GetAchievementIdentifier(AchievementType id) {
        switch (id) {
            case AchievementType.AceFighter:
                return "DORBEVAN0202m_Ace_Fighter";

            case AchievementType.AnOrdinaryGirl:
                return "DORBEVAN0202m_An_Ordinary_Girl";

            case AchievementType.ArtCollector:
                return "DORBEVAN0202m_Art_Collector";

            case AchievementType.Chain10:
                return "DORBEVAN0202m_10_Chain";

            case AchievementType.Chain30:
                return "DORBEVAN0202m_30_Chain";

            case AchievementType.CoinCollector:
                return "DORBEVAN0202m_Coin_Collector";

            case AchievementType.Gotcha:
                return "";

            case AchievementType.GottaSplit:
                return "DORBEVAN0202m_Gotta_Split";

            case AchievementType.HardcoreTraining:
                return "DORBEVAN0202m_Hardcore_Training";

            case AchievementType.MusicCollector:
                return "DORBEVAN0202m_Music_Collector";

            case AchievementType.SciFiHero:
                return "DORBEVAN0202m_Sci_Fi_Action_Hero";

            case AchievementType.ShesGotThePower:
                return "DORBEVAN0202m_Shes_Got_the_Power";

            case AchievementType.TauntAndGo:
                return "DORBEVAN0202m_Taunt_and_Go";

            case AchievementType.WatermelonParty:
                return "DORBEVAN0202m_Watermelon_Party";

            case AchievementType.WonderWin:
                return "DORBEVAN0202m_Wonder_Win";

            case AchievementType.OneCreditWonder:
                return "DORBEVAN0202m_One_Credit_Wonder";

            default:
                return "";
        }
    }
}
