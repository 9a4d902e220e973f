/*
 * Resolves the folder layout for data, bundle and config files, rooted either in the platform's
 * shipped location or in a persistent one. Each path is built on first access and cached in a
 * static field, and each builds on the one above it: root, then data/, then Bundles/<platform>/ or
 * Config/, then one folder per manifest type. Setting isPersistent to a new value clears every
 * cached path and notifies listeners added through ListenPath, so they can rebuild their own
 * paths. In persistent mode the getters create missing directories on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UT_Utility;

namespace UT_Core
{
    public class Resource
    {
        /// <summary>
        /// Loaded from Resources on first access and cached; a failed load leaves null, so the load
        /// is tried again on the next access.
        /// </summary>
        private static GUISkin m_skin;
        
        private static Dictionary<ManifestType, string> m_manifestFolders = new Dictionary<ManifestType, string>();

        private static string m_rootFolder = string.Empty;
        private static string m_dataFolder = string.Empty;
        public static string bundleSuffix = ".assetbundle";
        private static string m_bundleFolder = string.Empty;
        private static string m_configFolder = string.Empty;

        public static GUISkin skin
        {
            get
            {
                if(m_skin == null)
                {
                    m_skin = Resources.Load<GUISkin>("Skin/Graph");
                }

                return m_skin;
            }
        }

        public static Action m_pathListeners;
        /// <summary>
        /// Listeners are only ever added here, and they run in the order they were added each time
        /// the persistence setting changes.
        /// </summary>
        public static void ListenPath(Action listener)
        {
            if (m_pathListeners == null)
                m_pathListeners = listener;
            else
                m_pathListeners += listener;
        }

        private static bool m_isPersistent = false;
        public static bool isPersistent
        {
            set
            {
                // Setting the same value does nothing, so listeners run only on a real change.
                if(m_isPersistent != value)
                {
                    m_isPersistent = value;
                    m_rootFolder = string.Empty;
                    m_dataFolder = string.Empty;
                    m_bundleFolder = string.Empty;
                    m_configFolder = string.Empty;
                    m_manifestFolders.Clear();
                    if(m_pathListeners != null)
                        m_pathListeners();
                }
            }
        }

        /// <summary>
        /// Example: ManifestType.effect yields bundleFolder + "effects/", the enum name followed by
        /// an s. The result is cached per type until isPersistent changes.
        /// </summary>
        public static string GetManifestFolder(ManifestType manifestType)
        {
            string folder;
            if (!m_manifestFolders.TryGetValue(manifestType, out folder))
            {
                folder = string.Format("{0}{1}s/", bundleFolder, manifestType.ToString());
                m_manifestFolders.Add(manifestType, folder);
            }

            return folder;
        }

        public static string rootFolder
        {
            get
            {
                // On a mobile platform other than iOS or Android in non-persistent mode, only an
                // error is logged; the field stays empty, so the check and the log repeat on every
                // access.
                if (string.IsNullOrEmpty(m_rootFolder))
                {
                    if (Application.isMobilePlatform)
                    {
                        if (m_isPersistent)
                            m_rootFolder = Application.persistentDataPath + "/";
                        else
                        {
                            if (Application.platform == RuntimePlatform.IPhonePlayer)
                                m_rootFolder = Application.dataPath + "/Raw/";
                            else if (Application.platform == RuntimePlatform.Android)
                                m_rootFolder = "jar:file://" + Application.dataPath + "!/assets/";
                            else
                            {
                                TDebug.LogError("不支持当前平台,请提供支持");
                            }
                        }
                    }
                    else
                    {
                        if (m_isPersistent)
                            m_rootFolder = Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/";
                        else
                            m_rootFolder = Application.streamingAssetsPath + "/";
                    }
                }
                return m_rootFolder;
            }
        }

        public static string dataFolder
        {
            get
            {
                if (string.IsNullOrEmpty(m_dataFolder))
                {
                    m_dataFolder = rootFolder + "data/";
                    if (m_isPersistent && !Directory.Exists(m_dataFolder))   // 是否在persistent下进行IO操作
                    {
                        Directory.CreateDirectory(m_dataFolder);
                    }
                }
                return m_dataFolder;
            }
        }

        public static string bundleFolder
        {
            get
            {
                if (string.IsNullOrEmpty(m_bundleFolder))
                {
                    // Example: on a Windows player in persistent mode this gives
                    // <root>data/Bundles/win/.
                    m_bundleFolder = string.Format("{0}Bundles/{1}/", dataFolder, platformName);
                    if (m_isPersistent && !Directory.Exists(m_bundleFolder))   // 是否在persistent下进行IO操作
                    {
                        Directory.CreateDirectory(m_bundleFolder);
                    }
                }

                return m_bundleFolder;
            }
        }

        public static string configFolder
        {
            get
            {
                if (string.IsNullOrEmpty(m_configFolder))
                {
                    m_configFolder = dataFolder + "Config/";
                    if (m_isPersistent && !Directory.Exists(m_configFolder))   // 是否在persistent下进行IO操作
                    {
                        Directory.CreateDirectory(m_configFolder);
                    }
                }
                return m_configFolder;
            }
        }


        /// <summary>
        /// The editor and any platform not listed fall through to "unkown", which then names the
        /// bundle subfolder exactly as spelled.
        /// </summary>
        public static string platformName
        {
            get
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                    return "ios";
                else if (Application.platform == RuntimePlatform.Android)
                    return "android";
                else if (Application.platform == RuntimePlatform.OSXPlayer)
                    return "osx";
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                    return "win";
                else
                    return "unkown";
            }
        }
    }
}
