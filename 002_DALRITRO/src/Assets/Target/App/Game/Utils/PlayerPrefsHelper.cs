using UnityEngine;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// The values the game keeps on the device between runs.
    /// </summary>
    public static class PlayerPrefsHelper
    {
        private const string KEY_UNPACK_BOX = "UnpackBox";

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
    }
}
