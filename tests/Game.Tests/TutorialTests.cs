using System;
using System.IO;
using System.Threading;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Basic.FixNum;
using GameServer;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Modules;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class TutorialTests : WorldTest, IDisposable
    {
        private readonly HttpServer m_server = new HttpServer(0);
        private readonly StringWriter m_log = new StringWriter();
        private readonly string m_data;
        private readonly ITestOutputHelper m_out;

        public TutorialTests(ITestOutputHelper output)
        {
            m_out = output;
            Debug.output = m_log;
            m_server.Start();
            m_data = TestWorld.UseDataCopy(m_server.Port);
        }

        public void Dispose()
        {
            TestWorld.Reset();
            m_server.Dispose();
            Debug.output = Console.Error;
            TestWorld.Reset();
            Directory.Delete(m_data, true);
        }

        [Fact]
        public void NewUserWalksTheStagesToTheResult()
        {
            new GameObject("AppBase").AddComponent<AppBase>();
            HttpClient.singleton.Session.UserToken = null;
            Until(() => Active("LoadingWindow/ButtonTest"));
            Click("LoadingWindow/ButtonTest");
            Find("UserLoginWindow/input_playerName").GetComponent<InputField>().text = "newbie";
            Click("UserLoginWindow/btn_ok");
            TutorialModule tutorial = null;
            Until(() => (tutorial = UT_Core.Module.FindModule<TutorialModule>()) != null && tutorial.Stage == TutorialModule.TutorialStage.Move);
            Walk(tutorial, 0f, 1f, 200);
            var fire = Find("TutorialInGameWindow/Skill2/fire").GetComponent<UnityEngine.EventSystems.EventTrigger>();
            fire.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
            Walk(tutorial, -0.82f, 0.57f, 300);
            fire.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
            Walk(tutorial, 0f, 0f, 20 * 30);
            m_out.WriteLine(m_log.ToString());
        }

        private void Walk(TutorialModule tutorial, float x, float y, int frames)
        {
            TutorialModule.TutorialStage stage = tutorial.Stage;
            Input.SetAxis("Horizontal", x);
            Input.SetAxis("Vertical", y);
            for (int i = 0; i < frames && tutorial.Stage == stage; i++)
            {
                PlayerLoop.RunFrame(1f / 30f);
                if (i % 10 == 0) m_out.WriteLine("{0} {1} {2} mana={3} power={4} dialog={5}", i, LogicRole.Self.Position.ToNoneFix(), tutorial.Stage,
                    LogicRole.Self.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Mana].Value,
                    LogicRole.Self.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Power].Value,
                    Find("TutorialDialogWindow/Anchor/layout_dialog/txt_dialog").GetComponent<Text>().text);
            }
            Input.SetAxis("Horizontal", 0f);
            Input.SetAxis("Vertical", 0f);
        }

        private void Until(Func<bool> condition, float seconds = 10f)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out; log:\n" + m_log);
                PlayerLoop.RunFrame(1f / 30f);
                Thread.Sleep(2);
            }
        }

        private GameObject Find(string path)
        {
            Transform t = Agent.windows.transform.Find(path);
            return t != null ? t.gameObject : null;
        }

        private bool Active(string path)
        {
            GameObject go = Find(path);
            return go != null && go.activeInHierarchy;
        }

        private void Click(string path)
        {
            Find(path).GetComponent<Button>().onClick.Invoke();
        }
    }
}
