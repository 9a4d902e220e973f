/*
 * Asks Facebook for a read-only sign-in with the public profile, then only logs the outcome: a
 * warning on an error or a cancel, otherwise the user's id. Nothing is stored.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// Facebook sign-in from the lobby, through the SDK that the plug-in setup initialised.
    /// </summary>
    public class FacebookAgent : Singleton<FacebookAgent>
    {
        public void Login()
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnLoginResult);
        }

        private void OnLoginResult(ILoginResult result)
        {
            // A cancel is reported as "cancelled" even when an error is also set.
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
                TDebug.LogWarning("Facebook login failed: {0}", result.Cancelled ? "cancelled" : result.Error);
            else
                TDebug.Log("Facebook login: user {0}", result.AccessToken.UserId);
        }
    }
}
