/*
 * Starts guest or Google-account sign-in and asks SyncManager for the player.
 */
using UnityEngine;

public class LoginManager : Singleton<LoginManager> {
    public string guestIdentityId;

    public void GuestLogin () { SyncManager.Instance.GetPlayer (guestIdentityId); }

    public void GGLogin () {
        // A successful sign-in looks up the player under the platform user id prefixed with "gg_".
        // A failed one shows the login controls again.
        Social.localUser.Authenticate ((bool success) => {
            if (success) {
                SyncManager.Instance.GetPlayer ("gg_" + Social.localUser.id);
            } else {
                FindObjectOfType<MainManager> ().wrapper_login.SetActive (true);
            }
        });
    }
}
