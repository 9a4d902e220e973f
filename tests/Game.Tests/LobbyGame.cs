using System;
using System.IO;
using System.Reflection;
using DALRITRO.PluginSetup;
using System.Threading;
using GameServer;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    // The game from its start, as StartTests runs it: the HTTP server stand-in in-process on a free
    // port written into server.ini of a copy of the data folder, AppBase on the boot object, frames
    // run in real time, and the login screen used as a player would. The user is made on the server
    // first, past the tutorial, so the login leads to the lobby. Disposing puts back the game's
    // statics that a new process would have fresh (the HTTP client, the plug-ins, the roots).
    internal sealed class LobbyGame : IDisposable
    {
        public readonly HttpServer Server;
        public readonly HttpUser User;
        public readonly StringWriter Log = new StringWriter();
        private readonly string m_data = Path.Combine(Path.GetTempPath(), "lobby-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string m_gameData = Application.streamingAssetsPath;
        private readonly string m_persistent = Application.persistentDataPath;

        public LobbyGame(string token, Action<HttpUser> setUp = null)
        {
            ResetStatics();
            Server = new HttpServer(0);
            Server.Start();
            foreach (string file in Directory.GetFiles(m_gameData, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(m_data, Path.GetRelativePath(m_gameData, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(m_data, "data", "Config", HttpClient.SETTING_FILE), "http.host=127.0.0.1\nhttp.port=" + Server.Port + "\n");
            UseDataFolder(m_data, Path.Combine(m_data, "persistent"));
            Debug.output = Log;
            User = Server.Users.Login(token);
            User.TutorialStage = 5;
            if (setUp != null) setUp(User);

            try
            {
                new GameObject("AppBase").AddComponent<AppBase>();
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
            PlayerLoop.Reset();
            ResetStatics();
            UseDataFolder(m_gameData, m_persistent);
            Debug.output = Console.Error;
            Server.Dispose();
            Directory.Delete(m_data, true);
        }

        private static void ResetStatics()
        {
            const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
            Agent.windows = Agent.scenes = Agent.effects = Agent.roles = null;
            typeof(Singleton<HttpClient>).GetField("m_Singleton", Static).SetValue(null, null);
            typeof(PluginManager).GetField("sInstance", Static).SetValue(null, null);
        }

        private static void UseDataFolder(string data, string persistent)
        {
            Application.streamingAssetsPath = data;
            Application.persistentDataPath = persistent;
            // Forgets the folders worked out from the previous path.
            Resource.isPersistent = true;
            Resource.isPersistent = false;
        }

        // Runs frames until the condition holds; the answers of the server come in real time.
        public void Until(Func<bool> condition, float seconds = 10f)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out; log:\n" + Log);
                PlayerLoop.RunFrame(1f / 30f);
                Thread.Sleep(2);
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.RunFrame(1f / 30f);
        }

        public GameObject Find(string path)
        {
            Transform t = Agent.windows.transform.Find(path);
            return t != null ? t.gameObject : null;
        }

        public bool Active(string path)
        {
            GameObject go = Find(path);
            return go != null && go.activeInHierarchy;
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
            Button button = Find(path).GetComponent<Button>();
            Assert.True(button.isActiveAndEnabled && button.IsInteractable(), path + " cannot be clicked");
            button.onClick.Invoke();
        }
    }
}
