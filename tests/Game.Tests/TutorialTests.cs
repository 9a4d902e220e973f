using System;
using System.IO;
using System.Threading;
using Assets.Target.App.Game.Modules;
using DALRITRO.Basic.FixNum;
using GameServer;
using SC.Network;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UT_Core;
using UT_Modules;
using Xunit;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    // A new user's tutorial from the login: the HTTP and SmartFox stand-ins in-process, the stages
    // walked with the key axes and painted with the fire button, as a player would.
    public class TutorialTests : WorldTest, IDisposable
    {
        private readonly HttpServer m_http = new HttpServer(0);
        private readonly SfsServer m_sfs = new SfsServer(0);
        private readonly StringWriter m_log = new StringWriter();
        private readonly string m_data;
        private GameObject m_boot;

        public TutorialTests()
        {
            Debug.output = m_log;
            m_http.Start();
            m_sfs.MatchWaitMs = 0;
            m_sfs.BattleDurationMs = 3000;
            m_sfs.Start();
            m_http.Lobby.SfsPort = m_sfs.Port;
            m_sfs.PointsAwarded = m_http.Lobby.AwardBattle;
            m_data = TestWorld.UseDataCopy(m_http.Port);
        }

        public void Dispose()
        {
            TestWorld.Reset();
            UnityEngine.Object.DestroyImmediate(m_boot);
            m_sfs.Dispose();
            m_http.Dispose();
            Debug.output = Console.Error;
            Directory.Delete(m_data, true);
        }

        [Fact]
        public void NewUserWalksPaintsAndReachesTheFirstBattle()
        {
            m_boot = new GameObject("AppBase");
            m_boot.AddComponent<AppBase>();
            HttpClient.singleton.Session.UserToken = null;
            Until(() => Active("LoadingWindow/ButtonTest"));
            Click("LoadingWindow/ButtonTest");
            Find("UserLoginWindow/input_model").GetComponent<InputField>().text = "1";
            Find("UserLoginWindow/input_playerName").GetComponent<InputField>().text = "newbie";
            Click("UserLoginWindow/btn_ok");

            // Move: the loading screen gives way once the map and the role are ready.
            TutorialModule tutorial = null;
            Until(() => (tutorial = UT_Core.Module.FindModule<TutorialModule>()) != null && tutorial.Stage == TutorialModule.TutorialStage.Move);
            Assert.Null(UT_Core.Module.FindModule<LoadingModule>());
            Assert.Equal(Language.GetString(5), Dialog());
            // The camera looks from the role towards the first mark: up on the stick leads there.
            Walk(tutorial, 0f, 1f);
            Assert.Equal(TutorialModule.TutorialStage.Paint, tutorial.Stage);
            Assert.Equal(Language.GetString(6), Dialog());

            // Paint: fire held on the way to the second mark paints the ground in the role's colour.
            PaintManagerModule paint = UT_Core.Module.FindModule<PaintManagerModule>();
            FixVec2 onTheWay = FixHelper.ToFix(new Vector2(22f, 43f));
            Assert.NotEqual((byte)com.chameleon.moba.entitys.Faction.Red, paint.GetWorldPosFaction(onTheWay));
            EventTrigger fire = Find("TutorialInGameWindow/Skill2/fire").GetComponent<EventTrigger>();
            fire.OnPointerDown(new PointerEventData(EventSystem.current));
            Walk(tutorial, -0.82f, 0.57f);
            fire.OnPointerUp(new PointerEventData(EventSystem.current));
            Assert.Equal((byte)com.chameleon.moba.entitys.Faction.Red, paint.GetWorldPosFaction(onTheWay));

            // Assault: 15 seconds, then the tutorial's result and its last dialog.
            Assert.Equal(TutorialModule.TutorialStage.Assault, tutorial.Stage);
            Assert.Equal(Language.GetString(7), Dialog());
            Until(() => Active("OverWindow/stage1/btn_back"), 30f);
            Assert.Equal(Language.GetString(10), Dialog());
            Assert.EndsWith("%", Find("OverWindow/stage1/txt_left").GetComponent<Text>().text);

            // Back leads to the first battle; the server keeps the stage, so the next login skips.
            Click("OverWindow/stage1/btn_back");
            Until(() => Active("FirstBattleWindow/btn_play"));
            Until(() => m_http.Users.Login("newbie").TutorialStage == (int)TutorialModule.TutorialStage.Battle);
            Assert.Null(UT_Core.Module.FindModule<TutorialInGameModule>());

            // Play: rf points the room agent at the SmartFox stand-in; the battle runs to its result,
            // which finishes the tutorial.
            Click("FirstBattleWindow/btn_play");
            Until(() => UT_Core.Module.FindModule<BattleControllerModule>() != null);
            Assert.Equal(m_sfs.Port, BattleRoomAgent.singleton.Config.ConnectionConfig.Port);
            Assert.True(BattleRoomAgent.singleton.Config.IsTutorial);
            Until(() => Active("OverWindow/stage2/btn_back"), 30f);
            Until(() => m_http.Users.Login("newbie").TutorialStage == TutorialModule.FINISH_STAGE);
            Assert.Null(UT_Core.Module.FindModule<TutorialModule>());
        }

        // Holds the stick until the stage changes (at most 20 s of play).
        private void Walk(TutorialModule tutorial, float x, float y)
        {
            TutorialModule.TutorialStage stage = tutorial.Stage;
            Input.SetAxis("Horizontal", x);
            Input.SetAxis("Vertical", y);
            for (int i = 0; i < 600 && tutorial.Stage == stage; i++)
                PlayerLoop.RunFrame(1f / 30f);
            Input.SetAxis("Horizontal", 0f);
            Input.SetAxis("Vertical", 0f);
        }

        private string Dialog()
        {
            return Find("TutorialDialogWindow/Anchor/layout_dialog/txt_dialog").GetComponent<Text>().text;
        }
    }
}
