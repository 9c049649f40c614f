/*
 * Applies the current language's font and font size to the TextMeshPro text on this object.
 */
using TMPro;
using UnityEngine;

public class LanguageComponent : MonoBehaviour {
    public float[] fontSizes;

    /// <summary>
    /// The language enum value is the index, e.g. japanese is 2. So both fonts and fontSizes need
    /// an entry for every LanguageType.
    /// </summary>
    public void UpdateFontType () { GetComponent<TextMeshProUGUI> ().font = LanguageManager.Instance.fonts[(int) LanguageManager.Instance.GetLanguageTypeFromPref ()]; }

    public void UpdateFontSize () { GetComponent<TextMeshProUGUI> ().fontSize = fontSizes[(int) LanguageManager.Instance.GetLanguageTypeFromPref ()]; }
}
