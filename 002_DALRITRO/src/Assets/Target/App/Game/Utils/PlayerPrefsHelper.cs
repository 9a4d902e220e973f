using UnityEngine;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// The values the game keeps on the device between runs.
    /// </summary>
    public static class PlayerPrefsHelper
    {
        private const string KEY_UNPACK_BOX = "UnpackBox";
        private const string KEY_USER_TOKEN = "UserToken";

        /// <summary>
        /// Above 0 once the player has opened a box; the lobby's pointing hand shows until then.
        /// The tutorial sets it back to 0.
        /// </summary>
        public static int UnpackBox
        {
            get { return PlayerPrefs.GetInt(KEY_UNPACK_BOX, 0); }
            set
            {
                PlayerPrefs.SetInt(KEY_UNPACK_BOX, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The token of the last user logged in; the loading screen's login sends it when the
        /// session has none.
        /// </summary>
        public static string UserToken
        {
            get { return PlayerPrefs.GetString(KEY_USER_TOKEN, string.Empty); }
            set
            {
                PlayerPrefs.SetString(KEY_USER_TOKEN, value);
                PlayerPrefs.Save();
            }
        }
    }
}
