/*
 * Shows a black full-screen transition while the splash loads, fades it out, waits one second,
 * then fades it back in and hands control to GameManager to load the main scene. On first launch
 * it also saves a language preference: Korean if the system language is Korean, otherwise English.
 */
using System.Collections;
using UnityEngine;

public class SplashManager : MonoBehaviour
{
    public SceneTransition transition;

    void Awake()
    {
        // Award screen assets need to be visible to transition at the start of the scene.
        transition.gameObject.SetActive(true);
        transition.InitSceneTransition(Color.black, SceneTransitionStatus.shown);
    }

    void Start()
    {
        transition.FadeOutTransition(1f, LoadMainScene);

        // Check if first run whole data is wiped out
        if (PlayerPrefs.GetInt("firstRun", 1) == 1)
        {
            FirstRun();
        }
    }

    private void FirstRun()
    {
        Debug.Log("SplashManager.FirstRun()");
        PlayerPrefs.SetInt("firstRun", 0);
        Debug.Log(Application.systemLanguage.ToString());
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            LanguageManager.Instance.SetLanguageTypeToPref(LanguageType.korean);
        }
        else
        {
            LanguageManager.Instance.SetLanguageTypeToPref(LanguageType.english);
        }
    }

    /// <summary>
    /// The parameters are unused; they exist so this method can be passed as FadeOutTransition's
    /// callback.
    /// </summary>
    private void LoadMainScene(int integerValue = -1, string stringValue = null, PlayCharacterStats playStats = default(PlayCharacterStats))
    {
        float splashScreenDuration = 1f;
        StartCoroutine(LoadMainSceneHelper(splashScreenDuration));
    }

    private IEnumerator LoadMainSceneHelper(float delay)
    {
        // The one-second pause keeps the splash visible before the screen fades back to black.
        yield return new WaitForSeconds(delay);
        transition.FadeInTransition(1f, GameManager.Instance.LoadMainScene);
    }
}
