using System;
using Assets.Target.App.Game.Controllors;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Tools;
using SC.Network;
using SC.Network.Http;
using UnityEngine;
using UT_Config;
using UT_Modules;
using UT_UI;

namespace UT_Core
{
    /// <summary>
    /// The start: the MonoBehaviour that the boot scene runs. It makes the root agents (windows
    /// with the Canvas, scenes with the camera "相机", effects, roles), sets the paths and the
    /// bundle manifests, loads the config tables and the language, then opens the first screens.
    /// Every frame it hands the network answers over (HTTP and the battle room), preloads bundles
    /// while the loading screen is up, updates the timers, modules and agents, and draws the IMGUI
    /// tool windows. On quit it cleans the modules and timers.
    /// </summary>
    public class AppBase : MonoBehaviour
    {
        public const string CAMERA_NAME = "相机";

        private static int m_fps;
        private int m_frameCount;
        private float m_frameTime;

        /// <summary>
        /// The frames counted over the last second.
        /// </summary>
        public static int FPS
        {
            get { return m_fps; }
        }

        protected virtual void Awake()
        {
            // The data is read from the packaged data folder (StreamingAssets on desktop).
            Resource.isPersistent = false;

            Agent.windows = CreateRoot("windows");
            Canvas canvas = Agent.windows.gameObject.AddComponent<Canvas>();
            Agent.scenes = CreateRoot("scenes");
            GameObject camera = new GameObject(CAMERA_NAME);
            camera.transform.SetParent(Agent.scenes.transform, false);
            canvas.worldCamera = camera.AddComponent<Camera>();
            Agent.effects = CreateRoot("effects");
            Agent.roles = CreateRoot("roles");

            // The manifests must be known before AssetBundlePreloader is first used.
            foreach (ManifestType type in Enum.GetValues(typeof(ManifestType)))
            {
                AssetLoader.AddManifest(type);
            }

            // The config tables and the system's language (English for one not supported).
            ConfigLoader.Load(LanguageCode(Application.systemLanguage));
            DebugToggles.Init();
            if (DebugToggles.EngineWindowVisible)
            {
                UIWindow.Responed<UT_Tool.EngineWindow>((int)WND_ID.WND_ENGINE, "工具", 120, 600);
            }
        }

        protected virtual void Start()
        {
            // The stand-alone battle test replaces the screens.
            if (DebugToggles.StandalongSyncLogicTest)
            {
                Module.RegisterModule<SyncLogicTestModule>(true);
                return;
            }
            Module.RegisterModule<GameModule>(true);
            Module.RegisterModule<AlertModule>(false);
            Module.RegisterModule<LoadingModule>(true);
        }

        protected virtual void Update()
        {
            float deltaTime = Time.deltaTime;
            HttpClient.singleton.Update();
            BattleRoomAgent.singleton.Update();
            if (Module.FindModule<LoadingModule>() != null)
            {
                AssetBundlePreloader.singleton.Update();
            }
            Timer.Update();
            Module.Update(deltaTime);
            Agent.UpdateGameObject(deltaTime);
            CountFrame(Time.unscaledDeltaTime);
        }

        /// <summary>
        /// Draws the open IMGUI tool windows.
        /// </summary>
        protected virtual void OnGUI()
        {
            UIWindow.OnGUI();
        }

        protected virtual void OnApplicationQuit()
        {
            Module.Clean();
            Timer.KillAll();
        }

        private static Agent CreateRoot(string name)
        {
            Agent agent = new Agent();
            agent.Create(null, null, name, true, false, false);
            DontDestroyOnLoad(agent.gameObject);
            return agent;
        }

        private static string LanguageCode(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Arabic: return "ar";
                case SystemLanguage.Belarusian: return "be";
                case SystemLanguage.Danish: return "da";
                case SystemLanguage.German: return "de";
                case SystemLanguage.Greek: return "el";
                case SystemLanguage.Japanese: return "ja";
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional: return "zh";
                default: return "en";
            }
        }

        private void CountFrame(float deltaTime)
        {
            m_frameCount++;
            m_frameTime += deltaTime;
            if (m_frameTime >= 1f)
            {
                m_fps = Mathf.RoundToInt(m_frameCount / m_frameTime);
                m_frameCount = 0;
                m_frameTime = 0f;
            }
        }
    }
}
