/*
 * Collects the asset bundle names listed by each registered manifest and loads them a few at a
 * time, so preloading is spread over frames. The constructor reads the manifests once through
 * init. BeginLoad turns every name into a queued job, and each Update call then starts at most one
 * job while fewer than ThreadCount are running. A job either finds the bundle already loaded or
 * starts an async load, and both paths end in onBundleResourceLoaded, which records the name,
 * raises AssetBundleLoadedEvent and frees a slot. mRunningJob is the shared counter that ties job
 * starts to these completions.
 */
using DALRITRO.Basic.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Controllors
{
    public class AssetBundlePreloader :
        Singleton<AssetBundlePreloader>
    {
        /// <summary>
        /// Raised once per distinct bundle name, with the manifest type the job was queued under.
        /// </summary>
        public delegate void AssetBundleLoadedEventHandler(AssetBundlePreloader preloader, ManifestType type, string bundleName);

        public AssetBundlePreloader.AssetBundleLoadedEventHandler AssetBundleLoadedEvent { get; set; }

        private Dictionary<ManifestType, List<string>> mAssetsBundles = new Dictionary<ManifestType, List<string>>();

        /// <summary>
        /// Names reported so far, kept without their manifest type. BeginLoad does not clear it, so
        /// names from an earlier pass are not reported again.
        /// </summary>
        private List<string> mAssetsBundlesLoaded = new List<string>();

        protected Dictionary<string, string> mContentDegistMap = new Dictionary<string, string>();

        /// <summary>
        /// Upper bound on jobs in flight; a change takes effect on the next Update call.
        /// </summary>
        protected int mThreadCount = 2;

        /// <summary>
        /// Jobs started but not yet completed. Update raises it; onBundleResourceLoaded and the
        /// exception path in loadAssetBundleByName lower it.
        /// </summary>
        protected int mRunningJob;

        protected Queue<Action> mLoadJobs = new Queue<Action>();

        protected float mPreloadStartTime;

        public int ThreadCount
        {
            get
            {
                return this.mThreadCount;
            }
            set
            {
                this.mThreadCount = value;
            }
        }

        /// <summary>
        /// init runs first and fills mAssetsBundles from whatever manifests AssetLoader holds at
        /// that moment, so manifests added later are not seen by this instance. Count starts as the
        /// total number of names: for example, 3 names in one manifest and 2 in another give 5.
        /// </summary>
        public AssetBundlePreloader()
        {
            this.Count = 0;
            this.init();
            foreach (KeyValuePair<ManifestType, List<string>> current in this.mAssetsBundles)
            {
                this.Count += current.Value.Count;
            }
        }

        /// <summary>
        /// Creates the list for a manifest type on first use. A repeated name is added again and
        /// counted again.
        /// </summary>
        protected void addAssetBundle(ManifestType manifestType, string bundleName)
        {
            List<string> list = null;
            if (!this.mAssetsBundles.TryGetValue(manifestType, out list))
            {
                list = new List<string>();
                this.mAssetsBundles[manifestType] = list;
            }
            list.Add(bundleName);
            this.Count += 1;
        }

        /// <summary>
        /// Registers the manifest with AssetLoader, then adds and logs, under manifestType, each
        /// path that Helper.ScanFolder passes to the action for that manifest's folder.
        /// </summary>
        protected void scanManifestFolder(ManifestType manifestType)
        {
            AssetLoader.AddManifest(manifestType);
            string manifestFolder = Resource.GetManifestFolder(manifestType);
            Predicate<string> predicate = delegate(string path)
            {
                return path.Contains(".svn") || path.Contains(".manifest");
            };
            Action<string, string, object[]> action = delegate(string rootFolder, string path, object[] args)
            {
                this.addAssetBundle(manifestType, path);
                TDebug.Log("<color=#00ff00>扫描到资源【{0}】</color>", new object[]
                {
                    path
                });
            };
            Helper.ScanFolder(manifestFolder, manifestFolder, predicate, action, new object[0]);
        }

        protected void init1()
        {
            foreach (ManifestType manifestType in (ManifestType[])Enum.GetValues(typeof(ManifestType)))
            {
                this.scanManifestFolder(manifestType);
            }
        }

        /// <summary>
        /// Manifest types with no manifest, or with no loaded manifest bundle, get no entry; the
        /// others get every name their manifest lists. Add throws for a type already present, so
        /// this relies on the map being empty, as it is in the constructor.
        /// </summary>
        protected void init()
        {
            foreach (ManifestType key in (ManifestType[])Enum.GetValues(typeof(ManifestType)))
            {
                AssetLoader.Manifest manifest = AssetLoader.FindManifest(key);
                if (manifest != null && manifest.manifestBundle)
                {
                    List<string> list = new List<string>();
                    string[] allAssetBundles = manifest.manifestBundle.GetAllAssetBundles();
                    foreach (string item in allAssetBundles)
                    {
                        list.Add(item);
                    }
                    this.mAssetsBundles.Add(key, list);
                }
            }
        }

        public int Count { get; protected set; }

        public int LoadedCount
        {
            get
            {
                return this.mAssetsBundlesLoaded.Count;
            }
        }

        /// <summary>
        /// Rebuilds the queue from mAssetsBundles, resets the in-flight count and returns the
        /// number of jobs, which also replaces Count. Nothing loads until Update is called.
        /// </summary>
        public int BeginLoad()
        {
            this.mLoadJobs.Clear();
            this.mPreloadStartTime = Time.time;
            foreach (KeyValuePair<ManifestType, List<string>> manifestBundles in this.mAssetsBundles)
            {
                ManifestType type = manifestBundles.Key;
                foreach (string bundbleName in manifestBundles.Value)
                {
                    // type and bundbleName are declared inside the loops, so each job captures its
                    // own pair.
                    Action item = delegate
                    {
                        this.loadAssetBundleByName(type, bundbleName);
                    };
                    this.mLoadJobs.Enqueue(item);
                }
            }
            this.Count = this.mLoadJobs.Count;
            this.mRunningJob = 0;
            return this.Count;
        }

        /// <summary>
        /// Starts at most one job per call, so with two names queued and ThreadCount 2 the second
        /// job starts on the next call. The job runs before the increment. A bundle that is already
        /// loaded completes synchronously and takes mRunningJob from 0 to -1, then the increment
        /// brings it back to 0. An async load keeps its slot until its callback runs.
        /// </summary>
        public void Update()
        {
            if (this.mLoadJobs.Count <= 0)
            {
                return;
            }
            if (this.mRunningJob < this.mThreadCount)
            {
                Action action = this.mLoadJobs.Dequeue();
                action();
                this.mRunningJob++;
            }
        }

        /// <summary>
        /// Callback for LoadBundleAsync; param holds the manifest type at index 0 and the name at
        /// index 1, as loadAssetBundleByName passes them. A null bundle skips LoadAllAssets but is
        /// still reported as loaded, so the slot is freed either way.
        /// </summary>
        protected void onBundleResourceAsyncLoadedComplete(AssetBundle assetBundle, object[] param)
        {
            string bundbleName = param[1] as string;
            string eventName = string.Format("onBundleResourceAsyncLoadedComplete:{0}", bundbleName);
            CriticalEvent.Begin(CriticalEventType.Preload, eventName);
            if (null != assetBundle)
            {
                assetBundle.LoadAllAssets();
            }
            this.onBundleResourceLoaded((ManifestType)param[0], bundbleName);
            CriticalEvent.End(CriticalEventType.Preload, eventName);
        }

        /// <summary>
        /// A name already reported is not raised again but still lowers mRunningJob, so a duplicate
        /// name releases its slot.
        /// </summary>
        protected void onBundleResourceLoaded(ManifestType type, string bundbleName)
        {
            if (!this.mAssetsBundlesLoaded.Contains(bundbleName))
            {
                this.mAssetsBundlesLoaded.Add(bundbleName);
                if (this.AssetBundleLoadedEvent != null)
                {
                    this.AssetBundleLoadedEvent(this, type, bundbleName);
                }
            }
            this.mRunningJob--;
        }

        /// <summary>
        /// Looks in the given manifest first and then in ManifestType.resource. The bundle converts
        /// to bool through UnityEngine.Object, giving true when it exists.
        /// </summary>
        protected bool getAssetBundle(ManifestType type, string bundbleName)
        {
            AssetBundle assetBundle = AssetLoader.FindAssetBundle(type, bundbleName);
            if (null == assetBundle)
            {
                assetBundle = AssetLoader.FindAssetBundle(ManifestType.resource, bundbleName);
            }
            return assetBundle;
        }

        /// <summary>
        /// Uses the same two-step lookup as getAssetBundle, but starts the async load under the
        /// original type. Returns true once the load has been started or reported, not when it
        /// finishes.
        /// </summary>
        protected bool loadAssetBundleByName(ManifestType type, string bundbleName)
        {
            CriticalEvent.Begin(CriticalEventType.Preload, "loadAssetBundleByName:" + bundbleName);
            bool result;
            try
            {
                AssetBundle assetBundle = AssetLoader.FindAssetBundle(type, bundbleName);
                if (null == assetBundle)
                {
                    assetBundle = AssetLoader.FindAssetBundle(ManifestType.resource, bundbleName);
                }
                if (null == assetBundle)
                {
                    AssetLoader.LoadBundleAsync(type, bundbleName, new Action<AssetBundle, object[]>(this.onBundleResourceAsyncLoadedComplete), new object[]
                    {
                        type,
                        bundbleName
                    });
                }
                else
                {
                    this.onBundleResourceLoaded(type, bundbleName);
                }
                CriticalEvent.End(CriticalEventType.Preload, "loadAssetBundleByName:" + bundbleName);
                result = true;
            }
            catch (Exception exception)
            {
                // A throw lowers mRunningJob here because no completion will arrive for this job.
                // The CriticalEvent begun above is traced rather than ended.
                CriticalEvent.Trace(CriticalEventType.Preload, string.Format("loadAssetBundleByName:{0} error:{1}", bundbleName, exception.ToString()));
                TDebug.LogException(exception);
                this.mRunningJob--;
                result = false;
            }
            return result;
        }
    }
}
