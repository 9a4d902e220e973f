using System;
using Assets.Target.App.Game.Modules;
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

        // A stand-alone battle on painted ground with Jack played from the joystick payload and a
        // red Jack standing 5 ahead of him, as BattleRoom sets it up; with a token the sessions are
        // applied and the battle is recorded to the battle log, as BattleRoom does.
        internal static SyncLogic NewBattle(out LogicRole jack, out LogicRole enemy, string logToken = null)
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
            UT_Core.Agent.windows = new UT_Core.Agent();
            UT_Core.Agent.windows.Create(null, null, "windows", true, false, false);
            UT_Core.Module.RegisterModule<PaintManagerModule>().Init();
            enemy = (LogicRole)Call("Assets.Target.App.Game.Battle.Actors.ActorFactory", "CreateDummyUser",
                logic, "Enemy", false, true, PlayerDisplay.Man, Faction.Red, new Vector2(30, 45), new Vector2(0, -1));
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

        internal static void Fire(SyncLogic logic, bool pressed, InputButton button = InputButton.Fire)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(button, pressed ? InputButtonState.Clicked : InputButtonState.None);
            Frames(logic, 6);
        }

        // Jack's shot slows him by 60% while it is cast (1 s); the slow then lifts to the exact speed.
        [Fact]
        public void AttackSlowsTheCasterForItsSpellTimeThenRestoresTheSpeed()
        {
            SyncLogic logic = NewBattle(out LogicRole jack, out _);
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
            SyncLogic logic = NewBattle(out LogicRole jack, out _);
            PropertyManager properties = jack.AbilitySystem.Properties;
            properties[PropertyKey.Mana].Value = 10;

            Fire(logic, true);
            Assert.Equal(5f, (float)properties[PropertyKey.MoveSpeed].Value);
            Assert.True(properties[PropertyKey.Mana].Value >= 10);
            Assert.Equal(14f, (float)properties[PropertyKey.LowManaThreshold].Value);
            Fire(logic, false);
        }

        // The shot takes the configured 40 from the enemy it meets. A shot at 30 health kills: the
        // enemy is reset at its spawn with full health 4 s later and lives again when the 5 s dead
        // state ends.
        [Fact]
        public void ShotHarmsTheEnemyAndTheDeadRespawnAfterTheDelay()
        {
            SyncLogic logic = NewBattle(out _, out LogicRole enemy);
            PropertyManager properties = enemy.AbilitySystem.Properties;
            properties[PropertyKey.HealthRegen].Value = Fix.Zero;
            Fire(logic, true);
            Fire(logic, false);
            Assert.Equal(60f, (float)properties[PropertyKey.Health].Value);

            // Healing on any ground, so that only the blow itself can find the death.
            properties[PropertyKey.HealthRegen].Value = properties[PropertyKey.HealthRegen].OriginalValue;
            properties[PropertyKey.HealthRegenFactionPunishmentScale].Value = Fix.Zero;
            Frames(logic, 30);
            properties[PropertyKey.Health].Value = 30;
            float died = Until(logic, true, () => enemy.AbilitySystem.IsOwnerDead);
            Assert.Equal(Fix.Zero, properties[PropertyKey.Health].Value);
            enemy.Position = FixVec2.Zero;

            float reset = Until(logic, false, () => properties[PropertyKey.Health].Value > Fix.Zero);
            Assert.InRange(reset - died, 3.9f, 4.1f);
            Assert.Equal(100f, (float)properties[PropertyKey.Health].Value);
            Assert.Equal(enemy.AbilitySystem.InitPosition, enemy.Position);
            Assert.True(enemy.AbilitySystem.IsOwnerDead);
            Assert.InRange(Until(logic, false, () => !enemy.AbilitySystem.IsOwnerDead) - died, 4.9f, 5.1f);
        }

        // With a full power bar the trick (200 power) maps the attack to the trick shot, free of
        // mana and harming 100, until its 5 s buff ends; then the attack costs its 14 mana again.
        [Fact]
        public void TrickRemapsTheAttackUntilItsBuffEnds()
        {
            SyncLogic logic = NewBattle(out LogicRole jack, out LogicRole enemy);
            PropertyManager properties = jack.AbilitySystem.Properties;
            properties[PropertyKey.Power].Value = 200;
            Frames(logic, 75);   // past the trick's cooldown
            Fire(logic, true, InputButton.Skill2);
            Fire(logic, false, InputButton.Skill2);
            Assert.True(properties[PropertyKey.Power].Value < 10);

            Fix mana = properties[PropertyKey.Mana].Value;
            Fire(logic, true);
            Fire(logic, false);
            Assert.True(properties[PropertyKey.Mana].Value >= mana);
            Assert.True(enemy.AbilitySystem.IsOwnerDead);

            Frames(logic, 150);
            mana = properties[PropertyKey.Mana].Value;
            Fire(logic, true);
            Fire(logic, false);
            Assert.True(properties[PropertyKey.Mana].Value < mana - 10);
        }

        // The trick shot flies its own range (10 from one ahead of Jack), past the normal shot's 8.
        // A trick never cast has no cooldown to wait for, even at the battle's start.
        [Fact]
        public void TrickShotFliesItsOwnRange()
        {
            SyncLogic logic = NewBattle(out LogicRole jack, out LogicRole enemy);
            enemy.Position = new FixVec2(30, 52);
            jack.AbilitySystem.Properties[PropertyKey.Power].Value = 200;
            Fire(logic, true, InputButton.Skill2);
            Fire(logic, false, InputButton.Skill2);
            Fire(logic, true);
            Fire(logic, false);
            Assert.True(enemy.AbilitySystem.IsOwnerDead);
        }

        // Ticks frames, holding the fire button as given, until the rule holds; answers the logic time.
        static float Until(SyncLogic logic, bool fire, Func<bool> rule)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, fire ? InputButtonState.Clicked : InputButtonState.None);
            for (int i = 0; i < 300 && !rule(); i++)
                Frames(logic, 1);
            Assert.True(rule());
            return logic.LogicTimeAsFloat;
        }
    }
}
