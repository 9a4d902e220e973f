using System;
using System.Collections.Generic;
using UnityEngine;
using UT_UIKit;
using UT_Utility;

namespace UT_Core
{
    /// <summary>
    /// A script object that owns one game object tree, loaded from a bundle or made empty. Agents
    /// are found by name, updated every frame with their action pipeline, and shown, hidden and
    /// destroyed together with their game object. The root agents hold the windows, scenes,
    /// effects and roles; the start creates them.
    /// </summary>
    public class Agent
    {
        public static Agent windows;
        public static Agent scenes;
        public static Agent effects;
        public static Agent roles;

        private static Dictionary<string, Agent> m_agents = new Dictionary<string, Agent>();
        private static List<Agent> m_liveAgents = new List<Agent>();

        private GameObject m_gameObject;
        private bool m_isCreated;
        private TPipeLine m_pipeLine = new TPipeLine();
        private List<Agent> m_children = new List<Agent>();
        protected bool m_supportCache;
        protected string m_bundleName;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject != null ? m_gameObject.transform : null; }
        }

        public string name
        {
            get { return m_gameObject != null ? m_gameObject.name : string.Empty; }
        }

        public bool isCreated
        {
            get { return m_isCreated; }
        }

        public bool isActive
        {
            get { return m_gameObject != null && m_gameObject.activeSelf; }
        }

        /// <summary>
        /// The position on the ground plane: x and z of the world position.
        /// </summary>
        public Vector2 position2
        {
            get
            {
                Vector3 position = transform.position;
                return new Vector2(position.x, position.z);
            }
        }

        public static Agent FindAgent(string name)
        {
            Agent agent;
            m_agents.TryGetValue(name, out agent);
            return agent;
        }

        /// <summary>
        /// Loads the bundle and creates an agent of type T from it under parent.
        /// </summary>
        public static T Create<T>(ManifestType type, string bundleName, string name, GameObject parent, bool supportCache = true, int cacheCapacity = 0, float delayTime = 0f) where T : Agent, new()
        {
            T agent = new T();
            if (!agent.LoadAgent(type, bundleName, name, parent, supportCache, cacheCapacity, delayTime))
                return null;
            return agent;
        }

        /// <summary>
        /// Creates an agent from an entry of the asset table (DAsset): its bundle path and cache
        /// capacity. Null when the id is not in the table or its bundle does not load.
        /// </summary>
        public static T Create<T>(ManifestType type, int id, string name, GameObject parent, bool HideRootGameObjectOnCreation) where T : Agent, new()
        {
            UT_Data.DAsset asset = UT_Config.Data.Find<UT_Data.DAsset>(id);
            if (asset == null)
                return null;
            string bundleName = asset.path.EndsWith(Resource.bundleSuffix) ? asset.path : asset.path + Resource.bundleSuffix;
            T agent = Create<T>(type, bundleName, name, parent, asset.cacheCapcity > 0, asset.cacheCapcity, asset.delayTime);
            if (agent != null && HideRootGameObjectOnCreation)
                agent.gameObject.SetActive(false);
            return agent;
        }

        /// <summary>
        /// Updates every created agent: its actions, then its own OnUpdate.
        /// </summary>
        public static void UpdateGameObject(float deltaTime)
        {
            foreach (var agent in m_liveAgents.ToArray())
            {
                if (agent.m_isCreated)
                    agent.Update(deltaTime);
            }
        }

        public virtual T LoadAsset<T>(ManifestType type, string bundleName) where T : UnityEngine.Object
        {
            return AssetLoader.LoadAsset<T>(type, bundleName, Helper.GetAssetNameFromBundleName(bundleName));
        }

        public bool LoadAgent(ManifestType type, string bundleName, string name, GameObject parent, bool supportCache, int cacheCapacity, float delayTime)
        {
            m_supportCache = supportCache;
            m_bundleName = bundleName;
            GameObject prefab = supportCache ? TCache.Utilize(bundleName) : null;
            bool isCache = prefab != null;
            if (!isCache)
            {
                prefab = LoadAsset<GameObject>(type, bundleName);
                if (prefab == null)
                    return false;
                if (supportCache)
                    TCache.Store(bundleName, prefab);
            }
            Create(parent, prefab, name, true, false, isCache);
            return true;
        }

        /// <summary>
        /// Loads the bundle, creates the agent and then completes through OnLoadComplete, which
        /// calls back with the agent.
        /// </summary>
        public void LoadAgentAsync<T>(ManifestType type, string bundleName, string name, GameObject parent, bool supportCache, int cacheCapacity, float delayTime, Action<T, object[]> call, params object[] args) where T : Agent
        {
            AssetLoader.LoadBundleAsync(type, bundleName, (bundle, bundleArgs) =>
            {
                if (LoadAgent(type, bundleName, name, parent, supportCache, cacheCapacity, delayTime))
                    OnLoadComplete<T>(call, args);
            }, args);
        }

        protected virtual void OnLoadComplete<T>(Action<T, object[]> call, params object[] args) where T : Agent
        {
            if (call != null)
                call(this as T, args);
        }

        /// <summary>
        /// Makes the game object from the prefab (an empty one without it) under parent, registers
        /// the agent under the name and runs OnCreate.
        /// </summary>
        public void Create(GameObject parent, GameObject prefab, string name, bool isRegister, bool isHide, bool isCache)
        {
            m_gameObject = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject();
            m_gameObject.name = name;
            if (parent != null)
                m_gameObject.transform.SetParent(parent.transform, false);
            if (isHide)
                m_gameObject.SetActive(false);
            if (isRegister)
                m_agents[name] = this;
            m_liveAgents.Add(this);
            m_isCreated = true;
            OnCreate();
        }

        public bool Destroy()
        {
            if (!m_isCreated)
                return false;
            m_pipeLine.Clear();
            OnDestroy();
            m_isCreated = false;
            Agent registered;
            if (m_gameObject != null && m_agents.TryGetValue(m_gameObject.name, out registered) && registered == this)
                m_agents.Remove(m_gameObject.name);
            m_liveAgents.Remove(this);
            if (m_gameObject != null)
                UnityEngine.Object.Destroy(m_gameObject);
            m_gameObject = null;
            return true;
        }

        public void Update(float deltaTime)
        {
            m_pipeLine.Update(deltaTime);
            OnUpdate(deltaTime);
        }

        public void Show()
        {
            if (m_gameObject != null)
            {
                m_gameObject.SetActive(true);
                OnShow();
            }
        }

        public void Hide()
        {
            if (m_gameObject != null)
            {
                m_gameObject.SetActive(false);
                OnHide();
            }
        }

        public void ShowNode(string path)
        {
            GameObject go = GetGameObject(path);
            if (go != null)
                go.SetActive(true);
        }

        public void HideNode(string path)
        {
            GameObject go = GetGameObject(path);
            if (go != null)
                go.SetActive(false);
        }

        /// <summary>
        /// Keeps the child agent; with isAttach its game object is put under this one.
        /// </summary>
        public void AddChild(Agent child, bool isAttach)
        {
            if (!m_children.Contains(child))
                m_children.Add(child);
            if (isAttach && child.gameObject != null && m_gameObject != null)
                child.gameObject.transform.SetParent(m_gameObject.transform, false);
        }

        public void SetLayer(string layerName)
        {
            int layer = LayerMask.NameToLayer(layerName);
            if (m_gameObject != null && layer >= 0)
            {
                foreach (var child in m_gameObject.GetComponentsInChildren<Transform>(true))
                    child.gameObject.layer = layer;
            }
        }

        public void SetColor(Color color)
        {
            OnSetColor(color);
        }

        /// <summary>
        /// Puts the other object's tree under this agent's object, as a skin or a weapon on bones.
        /// </summary>
        public void Blend(GameObject go)
        {
            if (go != null && m_gameObject != null)
                go.transform.SetParent(m_gameObject.transform, false);
        }

        public GameObject GetGameObject(string path)
        {
            return GetGameObject(m_gameObject, path);
        }

        public GameObject GetGameObject(GameObject root, string path)
        {
            if (root == null)
                return null;
            return Helper.FindGameObjectByPath(root, path);
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject != null ? m_gameObject.GetComponent<T>() : null;
        }

        public T GetComponent<T>(string path) where T : Component
        {
            return GetComponent<T>(m_gameObject, path);
        }

        public T GetComponent<T>(GameObject root, string path) where T : Component
        {
            GameObject go = GetGameObject(root, path);
            return go != null ? go.GetComponent<T>() : null;
        }

        public Component GetComponent(GameObject root, string path, string typeName)
        {
            GameObject go = GetGameObject(root, path);
            return go != null ? go.GetComponent(typeName) : null;
        }

        public void MoveTo(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveTo(Vector2 position)
        {
            MoveTo(position.x, position.y);
        }

        public void MoveTo(float x, float z)
        {
            transform.position = new Vector3(x, transform.position.y, z);
        }

        public void MoveBy(Vector2 step)
        {
            transform.position += new Vector3(step.x, 0, step.y);
        }

        public void Forward(Vector3 forward)
        {
            if (forward.sqrMagnitude > 0)
                transform.rotation = Quaternion.LookRotation(forward);
        }

        public void Forward(Vector2 forward)
        {
            Forward(forward.x, forward.y);
        }

        public void Forward(float x, float z)
        {
            Forward(new Vector3(x, 0, z));
        }

        /// <summary>
        /// Faces the way the agent has moved since it stood at from.
        /// </summary>
        public void ForwardFrom(Vector3 from)
        {
            Vector3 move = transform.position - from;
            Forward(move.x, move.z);
        }

        public void ScaleBy(Vector3 step)
        {
            transform.localScale += step;
        }

        public void ScaleTo(Vector3 scale)
        {
            transform.localScale = scale;
        }

        /// <summary>
        /// Queues the actions to run one after another on this agent.
        /// </summary>
        public void PostAction(params TAction[] actions)
        {
            foreach (var action in actions)
            {
                if (action != null)
                {
                    action.RunWithTarget(this);
                    m_pipeLine.Post(action);
                }
            }
        }

        /// <summary>
        /// Runs the action beside the queued ones.
        /// </summary>
        public void RunAction(TAction action)
        {
            if (action != null)
            {
                action.RunWithTarget(this);
                m_pipeLine.Run(action);
            }
        }

        public bool CancelAction(TAction action)
        {
            return m_pipeLine.CancelAction(action);
        }

        public virtual void Stop()
        {
            m_pipeLine.Stop();
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnUpdate(float deltaTime)
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnSetColor(Color color)
        {
        }
    }
}
