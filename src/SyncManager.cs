/*
 * Drives player login and mission-log syncing against GameServer, and shows the outcome on the
 * MainManager login screen. AuthInit picks or creates a guest id, shows the login panel, and
 * presses guest login itself when GameManager allows auto-login. A Facebook login, GetPlayer or
 * PutPlayer all end in OnPlayerResponse, which shows either the new-player or the existing-player
 * panel. playerId is set only by GetPlayer and read by PutPlayer, so GetPlayer must run first.
 * Mission-log calls run as coroutines that report to PlayManager's callbacks.
 */
using System;
using System.Collections;
using System.Text;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class SyncManager : Singleton<SyncManager> {
    string playerId;

    public void InitSyncManager () { FB.Init (); }

    public void AuthInit () {
        string guestIdentityId = GameManager.Instance.GetGuestIdentityId ();
        // An empty string from GetGuestIdentityId gets a fresh GUID instead.
        LoginManager.Instance.guestIdentityId = guestIdentityId != "" ? guestIdentityId : Guid.NewGuid ().ToString ();
        MainManager main = FindObjectOfType<MainManager> ();
        ShowWrapper (main, main.wrapper_login);
        if (GameManager.Instance.GetGuestAutoLogin ()) {
            main.OnPressGuestLogin ();
        }
    }

    public void FBLogin () {
        FB.LogInWithReadPermissions (new[] { "public_profile" }, result => {
            // A null token, as on a cancelled login, reopens the login panel; otherwise the player
            // id is the Facebook user id prefixed with fb_.
            if (result.AccessToken == null) FindObjectOfType<MainManager> ().wrapper_login.SetActive (true);
            else GetPlayer ("fb_" + result.AccessToken.UserId);
        });
    }

    public void GetPlayer (string playerId) {
        this.playerId = playerId;
        OnPlayerResponse (GameServer.GetPlayer (playerId));
    }

    public void PutPlayer (string playerNameBase64) { OnPlayerResponse (GameServer.PutPlayer (playerId, playerNameBase64)); }

    void OnPlayerResponse (APIResponse response) {
        MainManager main = FindObjectOfType<MainManager> ();
        main.wrapper_processing.SetActive (false);
        // Any non-200 code, such as a 404 for an unknown id, shows the new-player panel so a name
        // can be entered.
        if (response.code != 200) {
            ShowWrapper (main, main.wrapper_newplayer);
            return;
        }
        DDBPlayer player = JsonConvert.DeserializeObject<DDBPlayer> (response.record);
        PlayerManager.Instance.SetPlayerData (player);
        ShowWrapper (main, main.wrapper_existplayer);
        // The stored name is Base64 of UTF-8 bytes, so it is decoded before display.
        main.text_playername.text = Encoding.UTF8.GetString (Convert.FromBase64String (player.PlayerName));
        main.button_startgame.interactable = true;
        main.button_startgame.GetComponent<Image> ().color = main.color_active;
    }

    /// <summary>
    /// At most one of the three panels stays active; a wrapper that is none of them turns all three
    /// off.
    /// </summary>
    void ShowWrapper (MainManager main, GameObject wrapper) {
        main.wrapper_login.SetActive (wrapper == main.wrapper_login);
        main.wrapper_newplayer.SetActive (wrapper == main.wrapper_newplayer);
        main.wrapper_existplayer.SetActive (wrapper == main.wrapper_existplayer);
    }

    public IEnumerator PutMissionLog (DDBLog log) {
        PlayManager play = FindObjectOfType<PlayManager> ();
        return Request (() => GameServer.PutMissionLog (log), play.PutMissionLogSuccess, play.PutMissionLogFail, play.PutMissionLogFail);
    }

    public IEnumerator UpdateMissionLog (DDBLog log) {
        PlayManager play = FindObjectOfType<PlayManager> ();
        return Request (() => GameServer.UpdateMissionLog (log), play.UpdateMissionLogSuccess, play.UpdateMissionLogFail, play.UpdateMissionLogFail);
    }

    IEnumerator Request (Func<APIResponse> call, Action<APIResponse> success, Action<APIResponse> fail, Action<string> error) {
        // The first yield defers the server call to the frame after the coroutine starts.
        yield return null;
        APIResponse response;
        try {
            response = call ();
        } catch (Exception e) {
            error (e.Message);
            yield break;
        }
        if (response.code == 200) {
            success (response);
        } else {
            fail (response);
        }
    }
}
