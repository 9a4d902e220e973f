using System.Linq;
using Assets.Target.App.Game.Modules;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using SC.Network;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    // The networked battle from the lobby's Fight, against the server stand-ins on loopback.
    public class NetBattleTests : WorldTest
    {
        private static SyncLogic Logic
        {
            get { return Module.FindModule<BattleControllerModule>().SyncLogic; }
        }

        private static int TurnsReceived
        {
            get { return BattleRoomAgent.singleton.Statistic.RecieveMessageDetails.TryGetValue("s2c_turn", out MessageStatistic t) ? t.Count : 0; }
        }

        private static bool Marked(LobbyGame game, string path)
        {
            GameObject go = game.Find(path);
            return go != null && go.activeSelf;
        }

        [Fact]
        public void FightPlaysAStandAloneBattleWithARobotToItsResultAndBackToTheLobby()
        {
            using (NetBattleGame net = new NetBattleGame("nb1", 14, u => u.Points = 50))
            {
                LobbyGame game = net.Game;
                net.Sfs.MatchWaitMs = 1000;
                net.Fight();
                net.Until(() => game.Active("MatchWindow") && game.Text("MatchWindow/txt_matchNum") == "1/2");
                // The robot fills the room; each header is marked once its player has loaded.
                // (The screen goes as soon as the battle starts, so the marks are read on their own.)
                net.Until(() => Marked(game, "BatllePrepareWindow/layer_blue/item0/img_loaded") && Marked(game, "BatllePrepareWindow/layer_red/item0/img_loaded"));
                Assert.Equal("nb1", game.Text("BatllePrepareWindow/layer_red/item0/txt_name"));
                net.Until(() => game.Active("BattleStartCountDownWindow") && game.Text("BattleStartCountDownWindow/text_countdown") == "2");
                net.Until(() => net.State == "BattleStarted");
                Assert.Equal(SyncLogic.GameMode.StandAlone, Logic.Mode);

                // The robot is put beside the weakened player: the player dies, sees its killer, and
                // comes back where it started.
                LogicRole self = LogicRole.Self;
                FixVec2 start = self.Position;
                self.AbilitySystem.Properties[PropertyKey.Health].Value = 30;
                LogicRole robot = null;
                Logic.LogicObjMgr.Foreach<LogicRole>(r => { if (r != self) robot = r; });
                robot.Position = self.Position + new FixVec2(1, -1);
                net.Until(() => game.Active("DeathViewWindow"), 5f);
                Assert.Equal("Killed by:Robot 1", game.Text("DeathViewWindow/Killer/Text"));
                robot.Position = robot.AbilitySystem.InitPosition;
                net.Until(() => !self.AbilitySystem.IsOwnerDead && !game.Active("DeathViewWindow"), 8f);
                Assert.Equal(start, self.Position);

                // The server's clock ends with the client's: the end countdown reaches 1.
                net.Until(() => game.Active("BattleEndCountdownWindow/img_num_only_one")
                    && game.Find("BattleEndCountdownWindow/img_num_only_one").GetComponent<Image>().sprite.name == "1", 10f);
                net.Until(() => net.State == "BattleResult");
                Assert.Equal(0, TurnsReceived);
                net.Until(() => game.Active("OverWindow/stage2/btn_back"));
                Assert.Equal("0.00%", game.Text("OverWindow/stage1/txt_left"));
                Assert.Equal("100.00%", game.Text("OverWindow/stage1/txt_right"));
                Assert.Equal("Robot 1", game.Text("OverWindow/stage2/layer_win/item/item0/txt_nickname"));
                Assert.Equal("x1", game.Text("OverWindow/stage2/layer_win/item/item0/txt_attackKill"));
                Assert.Equal("nb1", game.Text("OverWindow/stage2/layer_lose/item/item0/txt_nickname"));
                Assert.Equal("-5", game.Text("OverWindow/txt_addTrophy"));
                Assert.Equal("+10", game.Text("OverWindow/layer_coin/txt_coin"));
                Assert.Equal("45", game.Text("OverWindow/stage2/layer_trophy/Text"));

                // The server kept the result: the lobby shows the trophies and coins it answers.
                game.Click("OverWindow/stage2/btn_back");
                net.Until(() => game.Active("GameLobbyWindow") && game.Text("GameLobbyWindow/layer_resources/txt_coin") == "10"
                    && game.Text("GameLobbyWindow/layer_matchMap/layer_map/layer_mapPos/pos_0/txt_coin") == "10/200");
                Assert.Equal("45", game.Text("GameLobbyWindow/layer_trophy/txt_trophy"));
            }
        }

        [Fact]
        public void TwoPlayersGetTurnsAndTheStickMovesTheRoleTurnByTurn()
        {
            using (NetBattleGame net = new NetBattleGame("nb2", 60))
            using (SecondPlayer bob = new SecondPlayer(net.Sfs, "bob", 1))
            {
                LobbyGame game = net.Game;
                net.EachFrame = bob.Update;
                net.Sfs.MatchWaitMs = 60000;
                net.Until(() => bob.Slot > 0);
                net.Fight();
                net.Until(() => net.State == "BattleStarted");
                net.Frames(1);
                Assert.Equal(SyncLogic.GameMode.Default, Logic.Mode);
                Assert.Matches("^(1:00|0:59)$", game.Text("InGameUIWindow/Panel/ImageTimerBg/Text"));
                Assert.Equal("0", game.Text("InGameUIWindow/Panel/ImageScoreBg/Text"));
                // The map shows the player's own side only: here the player alone.
                Image[] spots = game.Find("BattleMapWindow/PanelBlocker/img_mask/rt_rotation/RoleParent")
                    .GetComponentsInChildren<Image>().Where(i => i.gameObject.activeSelf).ToArray();
                Assert.Equal(new[] { "self" }, spots.Select(i => i.sprite.name));

                // The stick's key axis goes out as input and comes back in turns that move the role.
                FixVec2 start = LogicRole.Self.Position;
                Input.SetAxis("Horizontal", 1f);
                net.Until(() => LogicRole.Self.Position != start, 3f);
                // No turns: the role stops and the lag window shows; turns again: it moves on.
                BattleRoomAgent.singleton.BlockMessageEvent = true;
                net.Until(() => game.Active("LagWindow"), 3f);
                FixVec2 held = LogicRole.Self.Position;
                net.Frames(5);
                Assert.Equal(held, LogicRole.Self.Position);
                BattleRoomAgent.singleton.BlockMessageEvent = false;
                net.Until(() => !game.Active("LagWindow") && LogicRole.Self.Position != held, 3f);
                Input.SetAxis("Horizontal", 0f);
                Assert.True(TurnsReceived > 10);
                // The stick lets go (the joystick's input is shared by later battles).
                net.Frames(2);
            }
        }

        [Fact]
        public void QuittingOnTheMatchScreenLeavesTheRoom()
        {
            using (NetBattleGame net = new NetBattleGame("nb3", 60))
            {
                LobbyGame game = net.Game;
                net.Sfs.MatchWaitMs = 60000;
                BattleRoomAgent.singleton.Config.Model = 2;
                net.Fight();
                net.Until(() => game.Active("MatchWindow") && game.Text("MatchWindow/txt_matchNum") == "1/4");
                game.Click("MatchWindow/btn_quit");
                Assert.False(BattleRoomAgent.singleton.IsConnected);
                Assert.Null(Module.FindModule<BattleControllerModule>());
                Assert.False(game.Active("MatchWindow"));
                Assert.True(game.Find("GameLobbyWindow/layer_matchMap/btn_fight").GetComponent<Button>().isActiveAndEnabled);

                // The room the player left is gone: the next one to come is alone in a new room.
                using (SecondPlayer bob = new SecondPlayer(net.Sfs, "bob", 2))
                {
                    net.EachFrame = bob.Update;
                    net.Until(() => bob.Slot > 0);
                    Assert.Equal(1, bob.Slot);
                }
            }
        }
    }
}
