/*
 * Keeps the language preference and serves translated strings. Each translation maps a key to an
 * array with one string per LanguageType.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

public class LanguageManager : Singleton<LanguageManager> {
    public TMP_FontAsset[] fonts;
    Dictionary<string, string[]> translates;

    /// <summary>
    /// Defaults to 0, which is english, when no preference is stored.
    /// </summary>
    public LanguageType GetLanguageTypeFromPref () { return (LanguageType) PlayerPrefs.GetInt ("languageType", 0); }

    public void SetLanguageTypeToPref (LanguageType languageType) { PlayerPrefs.SetInt ("languageType", (int) languageType); }

    public string GetTranslate (string key) {
        // Parses the "language" text resource only on the first call. An unknown key makes the
        // dictionary indexer throw KeyNotFoundException.
        translates ??= JsonConvert.DeserializeObject<Dictionary<string, string[]>> (Resources.Load<TextAsset> ("language").text);
        return translates[key][(int) GetLanguageTypeFromPref ()];
    }
}
