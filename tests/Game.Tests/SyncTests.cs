using System.Collections.Generic;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SyncTests : WorldTest
    {
        // Jack walks, turns and shoots; the logic hash of every turn is taken where the verify
        // data takes it, before the turn's input applies.
        internal static List<int> Play(SyncLogic logic)
        {
            List<int> hashes = new List<int>();
            logic.OnHandlePlayerSession += session =>
            {
                if (session.HasFlag(PlayerSession.Flag.Self))
                    hashes.Add(logic.LogicObjMgr.GetContentHash());
            };
            GSGameJoystickInputPayload input = GSGameJoystickInputPayload.Instance;
            input.SetMoveForward(new Vector2(1, 0)).SetFaceForward(new Vector2(1, 0)).SetButtonState(InputButton.Move, InputButtonState.Clicked);
            AbilityTests.Frames(logic, 20);
            input.SetMoveForward(new Vector2(0, -1)).SetButtonState(InputButton.Fire, InputButtonState.Clicked);
            AbilityTests.Frames(logic, 20);
            input.SetButtonState(InputButton.Fire, InputButtonState.None).SetButtonState(InputButton.Move, InputButtonState.None);
            AbilityTests.Frames(logic, 10);
            return hashes;
        }

        // Lockstep rests on this: the same inputs give the same state turn by turn. The logic runs
        // one frame per 1/30 s tick and a turn every second logic frame.
        [Fact]
        public void SameInputsGiveTheSamePerTurnHashesWhileTurnsAndFramesAdvance()
        {
            SyncLogic first = AbilityTests.NewBattle(out LogicRole jack, out _);
            float start = first.LogicTimeAsFloat;
            List<int> hashes = Play(first);
            Assert.Equal(start + 50f / 30f, first.LogicTimeAsFloat, 3);
            Assert.Equal(25, hashes.Count);
            Assert.True(new HashSet<int>(hashes).Count > 10);   // the state really changes
            Assert.True(jack.Position.x > 30 && jack.Position.y < 40);
            first.Stop();

            SyncLogic second = AbilityTests.NewBattle(out LogicRole again, out _);
            Assert.Equal(hashes, Play(second));
            second.Stop();
        }
    }
}
