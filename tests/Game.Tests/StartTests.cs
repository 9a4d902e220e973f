using System;
using System.IO;
using GameServer;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using Xunit;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    // The start through AppBase against the game server's HTTP part, run in-process on a free port
    // that the client reads from server.ini in a copy of the data folder's config.
    public class StartTests : WorldTest, IDisposable
    {
        private readonly string m_data;
        private readonly HttpServer m_server;
        private GameObject m_boot;

        public StartTests()
        {
            m_server = new HttpServer(0);
            m_server.Start();
            m_data = TestWorld.UseDataCopy(m_server.Port);
        }

        public void Dispose()
        {
            PlayerLoop.Quit();
            UnityEngine.Object.DestroyImmediate(m_boot);
            TestWorld.Reset();
            m_server.Dispose();
            Directory.Delete(m_data, true);
        }

        [Fact]
        public void LoginFailsWithoutUserThenTestLoginLogsTheTypedNameIn()
        {
            m_boot = new GameObject("AppBase");
            m_boot.AddComponent<AppBase>();
            HttpSession session = HttpClient.singleton.Session;

            // The automatic login has no user: the login buttons appear.
            Until(() => Active("LoadingWindow/ButtonTest"));
            Assert.Equal(0, session.UserId);

            // An empty name logs nobody in, and the buttons come back.
            Click("LoadingWindow/ButtonTest");
            Assert.True(Active("UserLoginWindow"));
            Find("UserLoginWindow/input_playerName").GetComponent<InputField>().text = "";
            Click("UserLoginWindow/btn_ok");
            Assert.False(Active("LoadingWindow/ButtonTest"));
            Until(() => Active("LoadingWindow/ButtonTest"));
            Assert.Null(Agent.windows.transform.Find("UserLoginWindow"));
            Assert.Equal(0, session.UserId);
            // The progress bar follows the bundle preloading to its end.
            Until(() => Find("LoadingWindow/slider_progress/Text").GetComponent<Text>().text == "100%");

            Click("LoadingWindow/ButtonTest");
            Find("UserLoginWindow/input_playerName").GetComponent<InputField>().text = "alice";
            Click("UserLoginWindow/btn_ok");
            Until(() => session.UserId != 0);
            Assert.Equal("alice", session.UserToken);
            Assert.Equal("alice", session.Nickname);
            Assert.Equal(1, session.GetUserRole(2).LifeLevel);
            Assert.Equal(m_server.Users.Login("alice").Uid, session.UserId);
            // A new user goes on to the tutorial.
            Until(() => Module.FindModule<UT_Modules.TutorialModule>() != null);

            // The next start on this device logs alice in with no clicks.
            PlayerLoop.Quit();
            UnityEngine.Object.DestroyImmediate(m_boot);
            TestWorld.Reset();
            TestWorld.UseData(m_data);
            m_boot = new GameObject("AppBase");
            m_boot.AddComponent<AppBase>();
            Until(() => HttpClient.singleton.Session.UserId != 0);
            Assert.Equal("alice", HttpClient.singleton.Session.Nickname);
        }

        [Fact]
        public void StartLoadsTheSystemLanguage()
        {
            File.AppendAllText(Path.Combine(m_data, "data", "Config", "Lang", "de.ini"), "9999=Hallo\n");
            Application.systemLanguage = SystemLanguage.German;
            m_boot = new GameObject("AppBase");
            m_boot.AddComponent<AppBase>();
            Assert.Equal("Hallo", Language.GetString(9999));
        }
    }
}
