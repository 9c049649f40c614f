/*
 * Carries the chosen mission, champion and stages between scenes. It reads and writes settings in
 * PlayerPrefs and loads the Main, Lobby and Play scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager> {
    public string missionId;
    public int missionLevel;
    public string championId;
    public int[] stageIds;
    public int stageIndex;
    public BoostStats boostStats = new BoostStats ();
    public CameraSizeOption CameraSizeOption = new CameraSizeOption ();

    /// <summary>
    /// Sound effects and music default to on (1) when no preference is stored, while guest auto
    /// login defaults to off.
    /// </summary>
    public bool GetSoundEffectActive () { return PlayerPrefs.GetInt ("soundEffect", 1) == 1; }

    public bool GetMusicActive () { return PlayerPrefs.GetInt ("music", 1) == 1; }

    public void SetGuestAutoLogin (bool value) { PlayerPrefs.SetInt ("guestAutoLogin", value ? 1 : 0); }

    public bool GetGuestAutoLogin () { return PlayerPrefs.GetInt ("guestAutoLogin", 0) == 1; }

    public void SetGuestIdentityId (string identityId) { PlayerPrefs.SetString ("guestIdentityId", identityId); }

    /// <summary>
    /// Returns an empty string when no guest id has been saved.
    /// </summary>
    public string GetGuestIdentityId () { return PlayerPrefs.GetString ("guestIdentityId"); }

    /// <summary>
    /// The unused parameters match TransitionCallback, so these loaders can be passed to
    /// SceneTransition fades as callbacks.
    /// </summary>
    public void LoadMainScene (int integerValue = -1, string stringValue = null, PlayCharacterStats playStats = null) { LoadScene ("Main"); }

    public void LoadLobbyScene (int integerValue = -1, string stringValue = null, PlayCharacterStats playStats = null) { LoadScene ("Lobby"); }

    public void LoadPlayScene (int integerValue = -1, string stringValue = null, PlayCharacterStats playStats = null) { LoadScene ("Play"); }

    /// <summary>
    /// timeScale persists across scene loads, so it is reset to 1 first; otherwise a scene entered
    /// after a pause would stay frozen.
    /// </summary>
    void LoadScene (string sceneName) {
        Time.timeScale = 1;
        SceneManager.LoadScene (sceneName);
    }
}
