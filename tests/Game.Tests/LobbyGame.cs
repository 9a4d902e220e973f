using System;
using System.IO;
using System.Threading;
using GameServer;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    // The game from its start: the HTTP server stand-in in-process on a free port written into a
    // copy of the data folder, AppBase on the boot object, frames run in real time, and the login screen used as a player
    // would. The user is made on the server first, past the tutorial, so the login leads to the lobby.
    internal sealed class LobbyGame : IDisposable
    {
        public readonly HttpServer Server;
        public readonly HttpUser User;
        public readonly StringWriter Log = new StringWriter();
        private readonly string m_data;
        private GameObject m_boot;

        public LobbyGame(string token, Action<HttpUser> setUp = null)
        {
            TestWorld.Reset();
            Debug.output = Log;
            Server = new HttpServer(0);
            Server.Start();
            m_data = TestWorld.UseDataCopy(Server.Port);
            User = Server.Users.Login(token);
            User.TutorialStage = 5;
            if (setUp != null) setUp(User);

            try
            {
                m_boot = new GameObject("AppBase");
                m_boot.AddComponent<AppBase>();
                // The first login goes out with no token and fails; the test login takes the name.
                Until(() => Active("LoadingWindow/ButtonTest"));
                Click("LoadingWindow/ButtonTest");
                Until(() => Active("UserLoginWindow/btn_ok"));
                Type("UserLoginWindow/input_playerName", token);
                Click("UserLoginWindow/btn_ok");
                Until(() => Active("GameLobbyWindow") && HttpClient.singleton.Session.UserMaps != null);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            PlayerLoop.Quit();
            UnityEngine.Object.DestroyImmediate(m_boot);
            Server.Dispose();
            Debug.output = Console.Error;
            TestWorld.Reset();
            Directory.Delete(m_data, true);
        }

        public void Until(Func<bool> condition, float seconds = 10f)
        {
            TestWorld.Until(condition, seconds);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.RunFrame(1f / 30f);
        }

        public GameObject Find(string path)
        {
            return TestWorld.Find(path);
        }

        public bool Active(string path)
        {
            return TestWorld.Active(path);
        }

        public string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        public void Type(string path, string text)
        {
            Find(path).GetComponent<InputField>().text = text;
        }

        public void Click(string path)
        {
            TestWorld.Click(path);
        }
    }
}
