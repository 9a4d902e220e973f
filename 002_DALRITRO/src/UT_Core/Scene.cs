/*
 * Loads a scene by name through a blocker prefab whose BlockerBehavior gives the real scene path
 * and name. CreateAsync uses Find to reuse a Scene agent already registered under that scene name,
 * or makes a new Scene whose LoadScene starts an asynchronous agent load under Agent.scenes. When
 * loading completes, OnLoadComplete places a copy of the blocker prefab, named "blocker", under
 * the scenes object and loads the Map. OnDestroy removes that copy and destroys the Map.
 */
namespace UT_Core
{
    public sealed class Scene : Agent
    {
        public static string Tutorial_Map_Id = "BilliardsTable_999";
        private UnityEngine.GameObject mBlockerPrefabObject;
        private int mId;

        public Scene()
        {
        }

        /// <summary>
        /// Reads 0 until a blocker prefab has been found for this scene, then mId.
        /// </summary>
        public int id
        {
            get
            {
                if (this.mBlockerPrefabObject != null)
                {
                    return this.mId;
                }
                else
                {
                    return 0;
                }
            }
        }

        public static void CreateAsync(string name, System.Action<Scene, object[]> call = null, params object[] args)
        {
            // An existing scene gets call invoked here at once with args; a new one passes call
            // and args on to the asynchronous load.
            Scene scene = Find(name);
            if (scene == null)
            {
                scene = new Scene();
                scene.LoadScene(name, call, args);
            }
            else if (call != null)
            {
                // 如果存在且回调不为空 直接执行回调
                call(scene, args);
            }
        }
        public static UnityEngine.GameObject getSceneConfigBySceneId(string name)
        {
            string path = string.Format("scene_configs/prefab/blocker_{0}", name);
            // The suffix is appended only when absent, so name "x" gives
            // "scene_configs/prefab/blocker_x" followed by the suffix once, never twice.
            if (path.LastIndexOf(Resource.bundleSuffix) == -1)
            {
                path += Resource.bundleSuffix;
            }
            string assetName = UT_Utility.Helper.GetAssetNameFromBundleName(path);
            UnityEngine.GameObject prefab = AssetLoader.LoadAsset<UnityEngine.GameObject>(ManifestType.scene, path, assetName);
            return prefab;
        }
        private void LoadScene(string name, System.Action<Scene, object[]> call = null, params object[] args)
        {
            // 获取场景信息
            mBlockerPrefabObject = getSceneConfigBySceneId(name);
            mId = this.id;
            // With no blocker prefab, or none carrying a BlockerBehavior, nothing is loaded and
            // call is never passed on.
            if (mBlockerPrefabObject)
            {
                BlockerBehavior behavior = mBlockerPrefabObject.GetComponent<BlockerBehavior>();
                if (behavior != null)
                {
                    this.LoadAgentAsync<Scene>(ManifestType.scene, behavior.mScenePath, behavior.mSceneName, Agent.scenes.gameObject, true, 2, 3.0f, call, args);
                }
            }
        }

        public static Scene Find(string name)
        {
            Scene scene;
            UnityEngine.GameObject go = Scene.getSceneConfigBySceneId(name);
            if (go == null) return null;
            BlockerBehavior behacior = go.GetComponent<BlockerBehavior>();
            // Null when no agent has this scene name or when the agent found is not a Scene.
            scene = FindAgent(behacior.mSceneName) as Scene;
            return scene;
        }

        public static void Destroy(string name)
        {
            Scene scene = Find(name);
            if (scene != null)
            {
                scene.Destroy();
            }
        }

        protected override void OnLoadComplete<T>(System.Action<T, object[]> call, params object[] args)
        {
            UnityEngine.GameObject go = UnityEngine.Object.Instantiate(mBlockerPrefabObject) as UnityEngine.GameObject;
            // 关联给Scene
            go.name = "blocker";
            UT_Utility.Helper.MakeParent(Agent.scenes.gameObject, go);
            Map.Instance.LoadMap();
            UnityEngine.GameObject m_mainCamera = Agent.scenes.GetGameObject("相机");
            base.OnLoadComplete<T>(call, args);
        }

        protected override void OnDestroy()
        {
            UnityEngine.GameObject blocker = Agent.scenes.GetGameObject("blocker");
            blocker.transform.SetParent(null);
            UT_Utility.Helper.DestroyGameObject(ref blocker);

            base.OnDestroy();
            Map.Instance.Destroy();
        }

    }
}
