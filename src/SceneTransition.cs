/*
 * Full-screen image fade used between scenes. It fades from the current alpha and then calls a
 * TransitionCallback with the values it was given.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SceneTransition : MonoBehaviour {
    public Image image;

    public void InitSceneTransition (Color color, SceneTransitionStatus status) {
        // Keeps the color's RGB and sets alpha to 1 when shown or 0 when hidden.
        color.a = status == SceneTransitionStatus.shown ? 1 : 0;
        image.color = color;
    }

    /// <summary>
    /// Fading in covers the screen (alpha 1), and FadeOutTransition uncovers it (alpha 0).
    /// </summary>
    public void FadeInTransition (float duration, TransitionCallback callback = null, int integerValue = -1, string stringValue = null, PlayCharacterStats playStats = null) {
        StartCoroutine (Fade (1, duration, callback, integerValue, stringValue, playStats));
    }

    public void FadeOutTransition (float duration, TransitionCallback callback = null, int integerValue = -1, string stringValue = null, PlayCharacterStats playStats = null) {
        StartCoroutine (Fade (0, duration, callback, integerValue, stringValue, playStats));
    }

    IEnumerator Fade (float alpha, float duration, TransitionCallback callback, int integerValue, string stringValue, PlayCharacterStats playStats) {
        Color color = image.color;
        float from = color.a;
        // Unscaled time keeps fades running while timeScale is 0. From 0 to 1 over 0.5 seconds,
        // alpha is 0.5 at 0.25 seconds.
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime) {
            color.a = Mathf.Lerp (from, alpha, t / duration);
            image.color = color;
            yield return null;
        }
        color.a = alpha;
        image.color = color;
        // The alpha is exact before the callback runs; the values pass through unchanged, matching
        // GameManager's scene loaders.
        if (callback != null) {
            callback (integerValue, stringValue, playStats);
        }
    }
}
