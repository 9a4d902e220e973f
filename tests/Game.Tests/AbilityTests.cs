using System;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;
using UT_Config;
using UT_Data;
using Xunit;

namespace Game.Tests
{
    public class AbilityTests : WorldTest
    {
        // BattleConfigLoader and ActorFactory are internal to the game: reached through their Instance.
        internal static object Call(string typeName, string method, params object[] args)
        {
            Type type = typeof(LogicRole).Assembly.GetType(typeName);
            object instance = type.GetProperty("Instance").GetValue(null);
            return type.GetMethod(method).Invoke(instance, args);
        }

        // A stand-alone battle with Jack played from the joystick payload, as BattleRoom sets it up;
        // with a token its session is applied and it is recorded to the battle log, as BattleRoom does.
        internal static SyncLogic NewBattle(out LogicRole jack, string logToken = null)
        {
            Data.Register();
            Data.Load<DRoleGrow, TextConfig>();
            Call("Assets.Target.App.Game.Battle.Configs.BattleConfigLoader", "Preload");
            GSGameJoystickInputPayload.Instance.Payload.Reset();

            SyncLogic logic = new SyncLogic(SyncLogic.GameMode.StandAlone);
            logic.OnHandlePlayerSession += session =>
            {
                if (session.HasFlag(PlayerSession.Flag.Self))
                    session.Input.Payload = GSGameJoystickInputPayload.Instance.Payload;
            };
            jack = (LogicRole)Call("Assets.Target.App.Game.Battle.Actors.ActorFactory", "CreateDummyUser",
                logic, "Self", true, false, PlayerDisplay.Man, Faction.Blue, new Vector2(30, 40), new Vector2(0, 1));
            Call("Assets.Target.App.Game.Battle.Configs.BattleConfigLoader", "Load");
            if (logToken != null)
            {
                Assets.Target.App.Game.Battle.BattleLogicHelper.ApplySession(logic);
                logic.SetBattleToken(logToken).RecordBattleLogEnabled(true);
            }
            logic.SealToPrepare();
            Frames(logic, 30);   // past the attack's cooldown
            return logic;
        }

        internal static void Frames(SyncLogic logic, int count)
        {
            for (int i = 0; i < count; i++)
                logic.TickUpdate(1f / 30f);
        }

        static void Fire(SyncLogic logic, bool pressed)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, pressed ? InputButtonState.Clicked : InputButtonState.None);
            Frames(logic, 6);
        }

        // Jack's shot slows him by 60% while it is cast (1 s); the slow then lifts to the exact speed.
        [Fact]
        public void AttackSlowsTheCasterForItsSpellTimeThenRestoresTheSpeed()
        {
            SyncLogic logic = NewBattle(out LogicRole jack);
            PropertyManager properties = jack.AbilitySystem.Properties;
            Fix speed = properties[PropertyKey.MoveSpeed].Value;
            Assert.Equal(5f, (float)speed);
            Fix mana = properties[PropertyKey.Mana].Value;

            Fire(logic, true);
            Fire(logic, false);
            Assert.Equal(2f, (float)properties[PropertyKey.MoveSpeed].Value, 3);
            Assert.True(properties[PropertyKey.Mana].Value < mana - 10);   // paid 14, regained a little

            Frames(logic, 30);
            Assert.Equal(speed, properties[PropertyKey.MoveSpeed].Value);
        }

        // Without the mana the shot costs, the cast is refused: nothing is paid, nothing slows, and
        // the cost is kept as the low-mana threshold the HUD shows.
        [Fact]
        public void CastWithoutEnoughManaIsRefused()
        {
            SyncLogic logic = NewBattle(out LogicRole jack);
            PropertyManager properties = jack.AbilitySystem.Properties;
            properties[PropertyKey.Mana].Value = 10;

            Fire(logic, true);
            Assert.Equal(5f, (float)properties[PropertyKey.MoveSpeed].Value);
            Assert.True(properties[PropertyKey.Mana].Value >= 10);
            Assert.Equal(14f, (float)properties[PropertyKey.LowManaThreshold].Value);
            Fire(logic, false);
        }
    }
}
