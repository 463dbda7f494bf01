/*
 * Loads the credits text for the system language from Resources, falls back to English when that
 * language has no file, and caches the text for later reads.
 */
using UnityEngine;

public static class GameCredits {
    const string CREDITS_FILE_FORMAT = "Credits/{0}";
    static string _credits = string.Empty;
    public static string text {
        get {
            // An empty loaded text counts as not loaded, so it is looked up again on every read.
            if (string.IsNullOrEmpty(_credits)) {
                LoadCredits();
            }
            return _credits;
        }
    }

    static void LoadCredits() {
        _credits = string.Empty;
        string language = Application.systemLanguage.ToString();
        string path = string.Format(CREDITS_FILE_FORMAT, language);
        TextAsset credits = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (credits == null) {
            language = SystemLanguage.English.ToString();
            path = string.Format(CREDITS_FILE_FORMAT, language);
            credits = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        }
        _credits = credits.text;
    }
}
