using System;
using System.Collections.Generic;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Tools;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;
using UT_Config;
using UT_Core;
using UT_Data;
using Xunit;

namespace Game.Tests
{
    // A Blue robot and a Red enemy in the stand-alone battle on the shipped map, the robot played
    // by RobotControllerModule's AIPlayer the way BattleRoom joins them.
    public class RobotTests : WorldTest, IDisposable
    {
        SyncLogic logic;
        LogicRole robot, enemy;
        PaintManagerModule paint;
        RobotControllerModule robots;
        AIPlayer ai;

        static object Call(string typeName, string method, params object[] args)
        {
            Type type = typeof(LogicRole).Assembly.GetType(typeName);
            object instance = type.GetProperty("Instance").GetValue(null);
            return type.GetMethod(method).Invoke(instance, args);
        }

        void NewBattle(float x, float y)
        {
            UnityEngine.Random.InitState(7);
            BattleMapTests.UseGameData();
            if (Agent.windows == null)
            {
                Agent.windows = new Agent();
                Agent.windows.Create(null, null, "windows", true, false, false);
            }
            Scene.CreateAsync("BilliardsTable_1", (scene, args) => { });
            paint = Module.RegisterModule<PaintManagerModule>();
            paint.Init();

            Data.Register();
            Data.Load<DRoleGrow, TextConfig>();
            Call("Assets.Target.App.Game.Battle.Configs.BattleConfigLoader", "Preload");
            logic = new SyncLogic(SyncLogic.GameMode.StandAlone);
            logic.OnHandlePlayerSession += session =>
            {
                if (session.HasFlag(PlayerSession.Flag.SelfRobot) && robots != null)
                    session.Input.Payload = robots.GetRobotByID((byte)session.ID).InputPayload;
            };
            string factory = "Assets.Target.App.Game.Battle.Actors.ActorFactory";
            enemy = (LogicRole)Call(factory, "CreateDummyUser", logic, "Enemy", false, true, PlayerDisplay.Man, Faction.Red, new Vector2(33, 36), new Vector2(0, 1));
            robot = (LogicRole)Call(factory, "CreateRobot", logic, "MyRobot", true, false, PlayerDisplay.Woman, Faction.Blue, new Vector2(x, y), new Vector2(0, 1));
            Call("Assets.Target.App.Game.Battle.Configs.BattleConfigLoader", "Load");
            logic.SealToPrepare();
            for (int i = 0; i < 3; i++)
                logic.TickUpdate(1f / 30f);   // the roles join the logic

            robots = Module.RegisterModule<RobotControllerModule>();
            Assert.Equal(1, robots.InitWithPlayers(logic));   // the robot's tree has loaded
            ai = robots.GetRobotByID((byte)robot.Session.ID);
        }

        // Frames as the game runs them: the engine, the modules, then the battle's tick.
        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame(1f / 30f);
                Module.Update(1f / 30f);
                logic.TickUpdate(1f / 30f);
            }
        }

        public void Dispose()
        {
            Module.UnRegisterModule<RobotControllerModule>();
            Module.UnRegisterModule<PaintManagerModule>();
            Scene.Destroy("BilliardsTable_1");
        }

        float BlueShare()
        {
            paint.GetBattleResult(out float mySide, out float otherSide, out float total);
            return mySide;
        }

        // The main tree with its referenced subtrees loads; the robot roams and paints. Once dead,
        // the tree's sequence waits 5 frames and resets, runs the referenced stDead subtree (reset,
        // then 30 frames), and only then loops back to its first test.
        [Fact]
        public void MainTreeRoamsAndPaintsThenRunsTheDeathSequenceIntoItsSubtree()
        {
            NewBattle(25, 35);
            FixVec2 start = robot.Position;
            Frames(90);
            Assert.True((robot.Position - start).GetMagnitude() > Fix.One);
            Assert.True(BlueShare() > 0);

            // The jobs the robot reports from now on, with their frames.
            List<string> jobs = new List<string>();
            Application.LogCallback record = (text, stack, type) =>
            {
                if (text.Contains("AI:["))
                    jobs.Add(Time.frameCount + ":" + text.Split("):")[1].Replace("</color>", ""));
            };
            DebugToggles.AILogEnabled = true;
            Application.logMessageReceived += record;
            // Out of health on enemy ground: the next tick takes the rest.
            paint.PaintCircle(Fix.Ratio(1000, 1), robot.Position, Fix.Ratio(10, 1), 7, Faction.Red);
            PropertyManager properties = robot.AbilitySystem.Properties;
            properties[PropertyKey.Health].Value = properties[PropertyKey.MinHealth].Value;
            Frames(80);
            Application.logMessageReceived -= record;
            DebugToggles.AILogEnabled = false;

            Assert.True(robot.AbilitySystem.IsOwnerDead);
            int dead = jobs.FindIndex(job => job.EndsWith("IsDead = True"));
            int at = int.Parse(jobs[dead].Split(':')[0]);
            Assert.Equal(new[] { (at + 5) + ":Reset", (at + 5) + ":Reset" }, jobs.GetRange(dead + 1, 2));
            // stDead holds 30 frames; where the logic's turn boundary falls adds one frame or none.
            Assert.EndsWith(":IsDead = True", jobs[dead + 3]);
            Assert.InRange(int.Parse(jobs[dead + 3].Split(':')[0]) - at, 35, 36);
            Assert.False(AIPlayerController.singleton.IsRoleNavigating(robot));
        }

        // stRandomMovePaint: its probability selector picks the weighted branch, which walks the
        // robot to other or empty ground while firing, then the subtree ends.
        [Fact]
        public void SelectorSubtreeWalksToUnpaintedGroundFiring()
        {
            NewBattle(25, 35);
            ai.btsetcurrent("subtree/stRandomMovePaint");
            Fix mana = robot.AbilitySystem.Properties[PropertyKey.Mana].Value;
            Frames(1);
            Assert.True(AIPlayerController.singleton.IsRoleNavigating(robot));
            Frames(90);
            Assert.False(AIPlayerController.singleton.IsRoleNavigating(robot));
            Assert.True(robot.AbilitySystem.Properties[PropertyKey.Mana].Value < mana);
            Assert.True(BlueShare() > 0);
        }

        // The straight way east is cut by the centre pillar: the robot follows the A* path around
        // it, never heading into a blocked cell, and arrives; disabled (as RobotStateWindow does),
        // it stops where it is.
        [Fact]
        public void NavigationWalksAroundThePillarAndDisablingStopsTheRobot()
        {
            NewBattle(20, 47.5f);
            Vector2 target = new Vector2(40, 47.5f);
            Assert.True(Map.Instance.IsBlocked(new FixVec2(31, 47)));   // the pillar on the straight way

            AIPlayerController.singleton.NavigateRoleToWithAction(ai, robot, target, InputButton.None);
            for (int i = 0; i < 300 && !AIPlayerController.singleton.IsRoleNavigatingStoped(robot); i++)
            {
                Frames(1);
                Assert.False(Map.Instance.IsBlocked(robot.Position + ai.InputPayload.MoveForward * Fix.Half));
            }
            Assert.True((robot.Position - target.ToFix()).GetMagnitude() < Fix.One);

            AIPlayerController.singleton.NavigateRoleToWithAction(ai, robot, new Vector2(20, 47.5f), InputButton.None);
            Frames(10);
            ai.Enabled = false;
            Frames(6);   // the turns already sent still play
            FixVec2 stopped = robot.Position;
            Frames(10);
            Assert.Equal(stopped, robot.Position);
        }

        // FaceTo turns the robot to the nearest living enemy only within the range.
        [Fact]
        public void FaceToTurnsToAnEnemyInRange()
        {
            NewBattle(25, 35);
            ai.Enabled = false;   // its tree stays still
            ai.FaceTo(FaceToType.EnemyNearby, 5);   // the enemy is 8 away
            Assert.Equal(FixVec2.Zero, ai.InputPayload.MoveForward);

            ai.FaceTo(FaceToType.EnemyNearby, 10);
            FixVec2 toEnemy = enemy.Position - robot.Position;
            Assert.Equal(toEnemy, ai.InputPayload.MoveForward);
            ai.InputPayload.SetButtonState(InputButton.Move, InputButtonState.Clicked);
            Frames(6);
            Assert.Equal(toEnemy.Normalize(), robot.FaceForward.Normalize());
        }
    }
}
