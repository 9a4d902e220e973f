// Stands in for the Facebook SDK for Unity (Facebook.Unity): FB.Init records the app and reports
// the SDK initialised; a sign-in never succeeds, since no Facebook is reachable here: it answers
// with an error.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        /// <summary>
        /// Settable here, while the SDK's AccessToken lets these be read only.
        /// </summary>
        public string TokenString { get; set; }
        public string UserId { get; set; }
    }

    class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        // Never true: no sign-in succeeds here.
        public static bool IsLoggedIn { get { return false; } }
        public static string AppId { get; private set; }
        public static string Locale { get; private set; }
        public static int LoginAttempts { get; private set; }

        public static void Init(string appId, string clientToken, bool cookie, bool logging, bool status, bool xfbml,
            bool frictionlessRequests, string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity,
            InitDelegate onInitComplete)
        {
            AppId = appId;
            Locale = javascriptSDKLocale;
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LoginAttempts++;
            string error = IsInitialized ? "Facebook sign-in is not available" : "FB.Init has not been called";
            // The callback runs before this method returns, with Cancelled false and AccessToken
            // null; the SDK's own sign-in answers only once its dialog ends.
            if (callback != null) callback(new LoginResult { Error = error, RawResult = "{\"error\":\"" + error + "\"}" });
        }
    }
}
