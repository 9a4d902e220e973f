using System.Collections.Generic;
using Assets.Plugins.MobaEditor.Scripts.Config;
using UnityEngine;
using UT_Core;

namespace Assets.Target.App.Game.Battle.Configs
{
    /// <summary>
    /// The visual config (models, sounds, effects) of each hero: the HeroConfig component of the
    /// prefab "heroconfig/&lt;hero&gt;" in the hero bundles, loaded once. The "common" config
    /// holds what every hero shares (born, dead, sneak).
    /// </summary>
    public class HeroConfigManager
    {
        private const string COMMON_CONFIG_NAME = "common";

        /// <summary>
        /// Hero names by profession id (the display id of a user): 1 shoots, 2 brushes.
        /// </summary>
        private static readonly Dictionary<int, string> sHeroNames = new Dictionary<int, string>
        {
            { 1, "jack" },
            { 2, "harley" },
        };

        private static HeroConfigManager sInstance;

        private Dictionary<string, HeroConfig> mConfigs = new Dictionary<string, HeroConfig>();

        public static HeroConfigManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new HeroConfigManager();
                }
                return sInstance;
            }
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public string GetHeroNameById(int id)
        {
            string name;
            sHeroNames.TryGetValue(id, out name);
            return name;
        }

        /// <summary>
        /// Null when the name is empty or its prefab or component cannot be loaded; a failed load
        /// is tried again on the next call.
        /// </summary>
        public HeroConfig GetConfigByName(string heroName)
        {
            if (string.IsNullOrEmpty(heroName))
            {
                return null;
            }
            HeroConfig config;
            // A config whose bundle has been unloaded since is loaded again.
            if (mConfigs.TryGetValue(heroName, out config) && config != null)
            {
                return config;
            }
            string bundleName = string.Format("heroconfig/{0}{1}", heroName, Resource.bundleSuffix);
            GameObject prefab = AssetLoader.LoadAsset<GameObject>(ManifestType.hero, bundleName, heroName);
            config = prefab != null ? prefab.GetComponent<HeroConfig>() : null;
            if (config == null)
            {
                UT_Utility.TDebug.LogError("HeroConfigManager: no hero config [{0}]", heroName);
                return null;
            }
            mConfigs[heroName] = config;
            return config;
        }

        public HeroConfig GetCommonConfig()
        {
            return GetConfigByName(COMMON_CONFIG_NAME);
        }
    }
}
