using System.Collections.Generic;
using UnityEngine;

namespace UT_UIKit
{
    /// <summary>
    /// Prefabs kept by bundle path for agents that support caching, so a second load of the same
    /// path reuses the prefab.
    /// </summary>
    public static class TCache
    {
        private static Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();

        public static GameObject Utilize(string path)
        {
            GameObject prefab;
            if (m_prefabs.TryGetValue(path, out prefab) && prefab == null)
            {
                m_prefabs.Remove(path);
            }
            return prefab;
        }

        public static void Store(string path, GameObject prefab)
        {
            if (prefab != null)
                m_prefabs[path] = prefab;
        }
    }
}
