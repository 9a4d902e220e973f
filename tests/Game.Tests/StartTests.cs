using System;
using System.Diagnostics;
using System.IO;
using GameServer;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    // The start through AppBase against the game server's HTTP part, run in-process on a free port
    // that the client reads from server.ini in a copy of the data folder's config.
    public class StartTests : WorldTest, IDisposable
    {
        private readonly string m_data;
        private readonly string m_gameData = Application.streamingAssetsPath;
        private readonly string m_persistent = Application.persistentDataPath;
        private readonly HttpServer m_server;
        private GameObject m_boot;

        public StartTests()
        {
            m_server = new HttpServer(0);
            m_server.Start();
            m_data = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
            CopyFolder(m_gameData, m_data);
            File.WriteAllText(Path.Combine(m_data, "data", "Config", HttpClient.SETTING_FILE), "http.host=127.0.0.1\nhttp.port=" + m_server.Port + "\n");
            UseDataFolder(m_data, Path.Combine(m_data, "persistent"));
        }

        public void Dispose()
        {
            PlayerLoop.Quit();
            foreach (Agent root in new[] { Agent.windows, Agent.scenes, Agent.effects, Agent.roles })
            {
                if (root != null)
                    UnityEngine.Object.DestroyImmediate(root.gameObject);
            }
            UnityEngine.Object.DestroyImmediate(m_boot);
            Agent.windows = Agent.scenes = Agent.effects = Agent.roles = null;
            UseDataFolder(m_gameData, m_persistent);
            m_server.Dispose();
            Directory.Delete(m_data, true);
        }

        private static void UseDataFolder(string data, string persistent)
        {
            Application.streamingAssetsPath = data;
            Application.persistentDataPath = persistent;
            // Forgets the folders worked out from the previous path.
            Resource.isPersistent = true;
            Resource.isPersistent = false;
        }

        [Fact]
        public void LoginFailsWithoutUserThenTestLoginLogsTheTypedNameIn()
        {
            m_boot = new GameObject("AppBase");
            m_boot.AddComponent<AppBase>();
            HttpSession session = HttpClient.singleton.Session;

            // The automatic login has no user: the login buttons appear.
            RunUntil(() => Active("LoadingWindow/ButtonTest"));
            Assert.Equal(0, session.UserId);

            // An empty name logs nobody in, and the buttons come back.
            Click("LoadingWindow/ButtonTest");
            Assert.True(Active("UserLoginWindow"));
            Find<InputField>("UserLoginWindow/input_playerName").text = "";
            Click("UserLoginWindow/btn_ok");
            Assert.False(Active("LoadingWindow/ButtonTest"));
            RunUntil(() => Active("LoadingWindow/ButtonTest"));
            Assert.Null(Agent.windows.transform.Find("UserLoginWindow"));
            Assert.Equal(0, session.UserId);
            // The progress bar follows the bundle preloading to its end.
            RunUntil(() => Find<Text>("LoadingWindow/slider_progress/Text").text == "100%");

            Click("LoadingWindow/ButtonTest");
            Find<InputField>("UserLoginWindow/input_playerName").text = "alice";
            Click("UserLoginWindow/btn_ok");
            RunUntil(() => session.UserId != 0);
            Assert.Equal("alice", session.UserToken);
            Assert.Equal("alice", session.Nickname);
            Assert.Equal(1, session.GetUserRole(1).LifeLevel);
            Assert.Equal(m_server.Users.Login("alice").Uid, session.UserId);
            // A new user goes on to the tutorial.
            RunUntil(() => Module.FindModule<UT_Modules.TutorialModule>() != null);
        }

        private static void RunUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            PlayerLoop.RunFrame(1f / 30f);
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                System.Threading.Thread.Sleep(5);
                PlayerLoop.RunFrame(1f / 30f);
            }
        }

        private static bool Active(string path)
        {
            Transform t = Agent.windows.transform.Find(path);
            return t != null && t.gameObject.activeInHierarchy;
        }

        private static T Find<T>(string path) where T : Component
        {
            T component = null;
            Transform t = Agent.windows.transform.Find(path);
            Assert.True(t != null && t.gameObject.TryGetComponent(out component), path);
            return component;
        }

        private static void Click(string path)
        {
            Button button = Find<Button>(path);
            Assert.True(button.isActiveAndEnabled && button.IsInteractable(), path);
            button.onClick.Invoke();
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
