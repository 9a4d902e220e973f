/*
 * Keeps one instantiated copy of each audio clip per bundle path, so repeated loads return the
 * same object. Release destroys every cached copy and empties the map, after which the next Load
 * reloads from the bundle.
 */
using Assets.Plugins.MobaEditor.Scripts.Config;
using System.Collections.Generic;
using UnityEngine;

namespace chameleon.sync.controllers.game
{
    public class AudioClipCache:UT_Core.Singleton<AudioClipCache>
    {
        private Dictionary<string, AudioClip> m_CacheDict = new Dictionary<string, AudioClip>();

        public AudioClip Load(string bundlePath)
        {
            AudioClip audioClip;
            if(m_CacheDict.TryGetValue(bundlePath,out audioClip))
            {
                return audioClip;
            }
            string assetName=UT_Utility.Helper.GetAssetNameFromBundleName(bundlePath);
            // The asset name is derived from the bundle path, and the manifest type passed to the
            // loader switches on the MobaEditor debug toggle.
            var clip=UT_Core.AssetLoader.LoadAsset<AudioClip>((UT_Core.ManifestType)(Assets.Target.Common.Tools.DebugToggles.UseMobaEditor?5:1), bundlePath, assetName);
            audioClip = GameObject.Instantiate<AudioClip>(clip);
            m_CacheDict.Add(bundlePath, audioClip);
            return audioClip;
        }

        public void Release()
        {
            foreach(var kv in m_CacheDict)
            {
                if (kv.Value != null)
                {
                    GameObject.Destroy(kv.Value);
                }
            }
            m_CacheDict.Clear();
        }
    }
}
