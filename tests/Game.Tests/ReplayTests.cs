using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;
using DALRITRO.Sync;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ReplayTests
    {
        // A stand-alone battle is logged turn by turn; replaying its token with roles built from
        // the logged players runs the same turns to the same hashes and the same final state.
        [Fact]
        public void RecordedBattleReplaysToTheSameState()
        {
            SyncLogic recorded = AbilityTests.NewBattle(out LogicRole jack, "short-battle");
            List<int> hashes = SyncTests.Play(recorded, jack);
            FixedState(jack, out var position, out var health, out var mana);
            recorded.Stop();
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "battlelog", "short-battle")));

            SyncLogicDebugable replay = new SyncLogicDebugable(SyncLogic.GameMode.StandAlone);
            Assert.False(replay.Context.BeginToPlaybackBattle("no-such-battle", () => new GSGameInputPayload()));
            Assert.True(replay.Context.BeginToPlaybackBattle("short-battle", () => replay.DataCache.CreateOrReuse<GSGameInputPayload>()));
            var replayer = (BattleLogReplayer)typeof(SyncLogicContext).GetProperty("BattleReplayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(replay.Context);
            PlayerSession logged = Assert.Single(replayer.Sessions);
            Assert.True(logged.HasFlag(PlayerSession.Flag.Self));

            MMO_User user = new MMO_User();
            user.setId(logged.ID);
            user.setDisplay((PlayerDisplay)logged.Profession);
            user.setFaction((Faction)logged.Faction);
            user.setX((float)logged.SpawnPosition.x);
            user.setZ((float)logged.SpawnPosition.y);
            user.setLifeLv(1); user.setPowerLv(1); user.setAttackLv(1);
            user.IsMine = true;
            LogicRole again = (LogicRole)AbilityTests.Call("Assets.Target.App.Game.Battle.Actors.ActorFactory", "CreatePlayer", replay, user, false);
            again.MoveForward = again.FaceForward = new DALRITRO.Basic.FixNum.FixVec2(0, 1);   // as NewBattle faces Jack
            replay.SealToPrepare();

            // The replay runs the 15 turns before recording went on with Play, then Play's 25;
            // the live joystick is left pressed and must not count.
            List<int> replayed = new List<int>();
            replay.OnHandlePlayerSession += session => replayed.Add(replay.LogicObjMgr.GetContentHash());
            GSGameJoystickInputPayload.Instance.SetMoveForward(new Vector2(-1, 0)).SetButtonState(InputButton.Move, InputButtonState.Clicked);
            AbilityTests.Frames(replay, 100);
            GSGameJoystickInputPayload.Instance.Payload.Reset();
            Assert.Equal(40, replayed.Count);
            Assert.Equal(hashes, replayed.GetRange(15, 25));
            FixedState(again, out var position2, out var health2, out var mana2);
            Assert.Equal((position, health, mana), (position2, health2, mana2));
            replay.Stop();
        }

        static void FixedState(LogicRole role, out DALRITRO.Basic.FixNum.FixVec2 position, out int health, out int mana)
        {
            position = role.Position;
            health = role.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Health].Value.Raw;
            mana = role.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Mana].Value.Raw;
        }
    }
}
