// Stand-in for the Facebook SDK: the login answers with the machine's user as the access token's user id, or with none when cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
    public class AccessToken { public string UserId; }

    public class LoginResult { public AccessToken AccessToken; }

    public static class FB {
        public static bool IsInitialized { get; private set; }
        public static bool cancelled;

        public static void Init () => IsInitialized = true;

        public static void LogInWithReadPermissions (IEnumerable<string> permissions, Action<LoginResult> callback) {
            // Calls back at once, unlike the Facebook SDK, which answers later.
            callback (new LoginResult { AccessToken = cancelled ? null : new AccessToken { UserId = Environment.UserName } });
        }
    }
}
