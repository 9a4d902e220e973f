using System;
using System.Collections.Generic;
using UnityEngine;
using UT_Utility;

namespace UT_Core
{
    /// <summary>
    /// Loads asset bundles from the manifest folders of Resource and keeps them by manifest and
    /// bundle path.
    /// </summary>
    public static class AssetLoader
    {
        public class Manifest
        {
            public ManifestType type;
            public AssetBundleManifest manifestBundle;
        }

        private static Dictionary<ManifestType, Manifest> m_manifests = new Dictionary<ManifestType, Manifest>();
        private static Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Reads the manifest bundle that is named after its folder, for example "windows/windows".
        /// </summary>
        public static void AddManifest(ManifestType type)
        {
            if (m_manifests.ContainsKey(type))
                return;
            string folder = Resource.GetManifestFolder(type);
            AssetBundle bundle = AssetBundle.LoadFromFile(folder + type.ToString() + "s");
            Manifest manifest = new Manifest();
            manifest.type = type;
            manifest.manifestBundle = bundle != null ? bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest") : null;
            m_manifests.Add(type, manifest);
        }

        public static Manifest FindManifest(ManifestType type)
        {
            Manifest manifest;
            m_manifests.TryGetValue(type, out manifest);
            return manifest;
        }

        /// <summary>
        /// Answers a bundle that is already loaded, else null.
        /// </summary>
        public static AssetBundle FindAssetBundle(ManifestType type, string bundleName)
        {
            AssetBundle bundle;
            m_bundles.TryGetValue(type.ToString() + ":" + bundleName, out bundle);
            return bundle;
        }

        private static AssetBundle LoadBundle(ManifestType type, string bundleName)
        {
            AssetBundle bundle = FindAssetBundle(type, bundleName);
            if (bundle == null)
            {
                bundle = AssetBundle.LoadFromFile(Resource.GetManifestFolder(type) + bundleName);
                if (bundle == null)
                {
                    TDebug.LogError("资源包【{0}】加载失败", bundleName);
                    return null;
                }
                // Replaces a bundle that has been unloaded since.
                m_bundles[type.ToString() + ":" + bundleName] = bundle;
            }
            return bundle;
        }

        public static T LoadAsset<T>(ManifestType type, string bundleName, string assetName) where T : UnityEngine.Object
        {
            AssetBundle bundle = LoadBundle(type, bundleName);
            return bundle != null ? bundle.LoadAsset<T>(assetName) : null;
        }

        /// <summary>
        /// The bundles are local files, so the call completes before it returns.
        /// </summary>
        public static void LoadBundleAsync(ManifestType type, string bundleName, Action<AssetBundle, object[]> call, object[] args)
        {
            AssetBundle bundle = LoadBundle(type, bundleName);
            if (call != null)
                call(bundle, args);
        }
    }
}
