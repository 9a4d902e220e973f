using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// Facts about the device the game runs on, for the debug window.
    /// </summary>
    public static class DeviceUtil
    {
        /// <summary>
        /// Name and value pairs: platform, system, processors, memory, screen, game version.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetDeviceInfo()
        {
            List<KeyValuePair<string, string>> info = new List<KeyValuePair<string, string>>();
            info.Add(new KeyValuePair<string, string>("platform", Application.platform.ToString()));
            info.Add(new KeyValuePair<string, string>("system", Environment.OSVersion.ToString()));
            info.Add(new KeyValuePair<string, string>("processors", Environment.ProcessorCount.ToString()));
            info.Add(new KeyValuePair<string, string>("memory(MB)", (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20).ToString()));
            info.Add(new KeyValuePair<string, string>("screen", string.Format("{0}x{1}", Screen.width, Screen.height)));
            info.Add(new KeyValuePair<string, string>("version", Application.version));
            info.Add(new KeyValuePair<string, string>("debug build", Debug.isDebugBuild.ToString()));
            return info;
        }

        /// <summary>
        /// Debug builds turn the debug tools on.
        /// </summary>
        public static bool IsDebugToggleEnabled()
        {
            return Debug.isDebugBuild;
        }
    }
}
