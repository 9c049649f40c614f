/*
 * Pause overlay that pauses and resumes the PlayManager and offers a way home.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour {
    public Button button_pause;
    public Button button_resume;
    public Button button_home;

    /// <summary>
    /// Starts hidden and adds listeners once per call, so calling it again would run each action
    /// twice. Pause takes effect before the panel shows, and the panel hides before play resumes.
    /// </summary>
    public void InitPausePanel () {
        gameObject.SetActive (false);
        PlayManager play = FindObjectOfType<PlayManager> ();
        button_pause.onClick.AddListener (() => {
            play.Pause ();
            gameObject.SetActive (true);
        });
        button_resume.onClick.AddListener (() => {
            gameObject.SetActive (false);
            play.Resume ();
        });
        button_home.onClick.AddListener (play.OnHomeButtonClick);
    }
}
