using System.IO;
using Assets.Target.App.Game.Modules;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Sync.Controllers;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Tool;
using UT_UI;
using Xunit;

namespace Game.Tests
{
    // The boot object without the first screens: the replay is opened from the tool window.
    public class ReplayApp : AppBase
    {
        protected override void Start() { }
    }

    public class ReplayTests : WorldTest
    {
        static string State(LogicRole role)
        {
            PropertyManager p = role.AbilitySystem.Properties;
            return role.Session.ID + " " + role.Position + " " + role.FaceForward + " " + p[PropertyKey.Health].Value + " " + p[PropertyKey.Mana].Value;
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.RunFrame(1f / 30f);
        }

        static void Submit(string token)
        {
            Transform window = Agent.windows.transform.Find("BattlePlaybackConfigWindow");
            window.Find("input_model").GetComponent<InputField>().text = token;
            window.Find("btn_ok").GetComponent<Button>().onClick.Invoke();
            Frames(1);
        }

        // A stand-alone battle leaves its log under its token; the replay window opens the playback,
        // whose screen refuses an unknown token and plays a logged one: the role is rebuilt from the
        // logged player and the logged turns move it, turn hashes matching, to the same final state.
        [Fact]
        public void ReplayWindowPlaysALoggedBattleBackToTheSameState()
        {
            StringWriter log = new StringWriter();
            Debug.output = log;
            GameObject boot = new GameObject("AppBase");
            try
            {
                boot.AddComponent<ReplayApp>();
                // Recorded on the scene the playback loads, on a paint grid as it has: the shots paint.
                Scene.CreateAsync("BilliardsTable_1", (scene, args) => { });
                SyncLogic recorded = AbilityTests.NewBattle(out LogicRole jack, out _, "replay-test");
                SyncTests.Play(recorded);
                string final = State(jack);
                recorded.Stop();
                Module.UnRegisterModule<PaintManagerModule>();
                Scene.Destroy("BilliardsTable_1");
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "battlelog", "replay-test")));

                UIWindow.Responed<BattleReplayWindow>((int)WND_ID.WND_BATTLE_REPLAY, "回放", 280, 500);
                GUIRecord.Press("播放回放");
                Frames(2);
                Submit("no-such-battle");
                Assert.NotNull(Agent.windows.transform.Find("BattlePlaybackConfigWindow"));
                Submit("replay-test");
                Assert.Null(Agent.windows.transform.Find("BattlePlaybackConfigWindow"));

                Frames(120);   // 40 logged turns take 80 logic frames; then the replay holds still
                Assert.NotSame(jack, LogicRole.Self);
                Assert.Equal(final, State(LogicRole.Self));
                Assert.DoesNotContain("differ from the log", log.ToString());
            }
            finally
            {
                Object.DestroyImmediate(boot);
                Debug.output = System.Console.Error;
            }
        }
    }
}
