using System;
using System.Collections;
using System.IO;
using System.Reflection;
using SC.Network;
using SC.Network.Http;
using UnityEngine;
using UT_Core;

namespace Game.Tests
{
    // The program's state is static, as in the one process Unity runs: a test that starts the
    // program or registers modules begins from the state a new process has.
    internal static class TestWorld
    {
        public static void Reset()
        {
            PlayerLoop.Quit();
            UT_Core.Module.Clean();
            Timer.KillAll();
            foreach (Agent root in new[] { Agent.windows, Agent.scenes, Agent.effects, Agent.roles })
            {
                if (root != null)
                    UnityEngine.Object.DestroyImmediate(root.gameObject);
            }
            Agent.windows = Agent.scenes = Agent.effects = Agent.roles = null;
            foreach (string name in new[] { "m_agents", "m_liveAgents" })
            {
                object agents = typeof(Agent).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                if (agents is IDictionary) ((IDictionary)agents).Clear(); else ((IList)agents).Clear();
            }
            Forget<HttpClient>();
            Forget<BattleRoomAgent>();
            // A start that left the loading screen early leaves the preloading half done.
            Forget<Assets.Target.App.Game.Controllors.AssetBundlePreloader>();
            typeof(DALRITRO.PluginSetup.PluginManager).GetField("sInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            BattleMapTests.UseGameDataFolder();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-persistent");
            Application.systemLanguage = SystemLanguage.English;
            // Forgets the folders worked out from an earlier path.
            Resource.isPersistent = true;
            Resource.isPersistent = false;
        }

        // Runs frames at the game's pace until the condition holds; the answers of the servers come
        // in real time. On a time-out the message carries the log the test has captured.
        public static void Until(Func<bool> condition, float seconds = 10f)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                Xunit.Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out; log:\n" + Debug.output);
                PlayerLoop.RunFrame(1f / 30f);
                System.Threading.Thread.Sleep(2);
            }
        }

        // A window object by its path under the windows root.
        public static GameObject Find(string path)
        {
            Transform t = Agent.windows.transform.Find(path);
            return t != null ? t.gameObject : null;
        }

        public static bool Active(string path)
        {
            GameObject go = Find(path);
            return go != null && go.activeInHierarchy;
        }

        public static void Click(string path)
        {
            UnityEngine.UI.Button button = Find(path).GetComponent<UnityEngine.UI.Button>();
            Xunit.Assert.True(button.isActiveAndEnabled && button.IsInteractable(), path + " cannot be clicked");
            button.onClick.Invoke();
        }

        // A copy of the game's data folder whose server.ini points the client at the given HTTP port.
        public static string UseDataCopy(int httpPort)
        {
            string from = Application.streamingAssetsPath;
            string to = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(to, "data", "Config", HttpClient.SETTING_FILE), "http.host=127.0.0.1\nhttp.port=" + httpPort + "\n");
            UseData(to);
            return to;
        }

        // The data folder, with its persistent folder beside it, as the Player sets them.
        public static void UseData(string to)
        {
            Application.streamingAssetsPath = to;
            Application.persistentDataPath = Path.Combine(to, "persistent");
            Resource.isPersistent = true;
            Resource.isPersistent = false;
        }

        private static void Forget<T>() where T : new()
        {
            typeof(Singleton<T>).GetField("m_Singleton", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}

namespace Game.Tests
{
    // Each test of such a class begins from a new process's state.
    public abstract class WorldTest
    {
        protected WorldTest()
        {
            TestWorld.Reset();
        }
    }
}
