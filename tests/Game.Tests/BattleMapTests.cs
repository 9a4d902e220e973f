using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using UnityEngine;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    public class BattleMapTests : WorldTest
    {
        // The engine reads the game's data folder in the repository, from before the first test.
        [ModuleInitializer]
        internal static void UseGameDataFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "002_DALRITRO", "StreamingAssets")))
            {
                dir = dir.Parent;
            }
            if (dir != null)
            {
                Application.streamingAssetsPath = Path.Combine(dir.FullName, "002_DALRITRO", "StreamingAssets");
            }
        }

        internal static void UseGameData()
        {
            if (Agent.scenes == null)
            {
                Agent.scenes = new Agent();
                Agent.scenes.Create(null, null, "scenes", true, false, false);
            }
        }

        static FixVec2 P(float x, float y)
        {
            return new FixVec2(FixHelper.Float2Fix(x), FixHelper.Float2Fix(y));
        }

        // The battle scene loads its blocker data through Scene, and Map answers in world units.
        [Fact]
        public void SceneLoadsTheBlockerAndMapAnswersInWorldCoordinates()
        {
            UseGameData();
            Scene loaded = null;
            Scene.CreateAsync("BilliardsTable_1", (scene, args) => loaded = scene);
            Assert.NotNull(loaded);
            Map map = Map.Instance;
            Assert.Equal(64, map.MapBlocker.mapWidth);

            Assert.False(map.IsBlocked(P(30, 40)));       // spawn point
            Assert.True(map.IsBlocked(P(0.5f, 40)));      // border wall
            Assert.True(map.IsBlocked(P(31.5f, 47.5f)));  // centre pillar
            Assert.True(map.IsBlocked(P(-0.5f, 40)));     // off the grid
            Assert.True(map.IsBlocked(P(70, 40)));

            Assert.True(map.CanPass(P(20, 30), P(40, 45)));
            Assert.False(map.CanPass(P(20, 40), P(40, 55)));   // through the centre pillar
            Assert.False(map.CanPass(P(20, 47.5f), P(40, 47.5f)));   // along an axis through it
            Assert.True(map.CanPass(P(30, 40), P(30, 40)));

            // The route around the pillar runs start to end over free cells only.
            Queue<FixVec2> path = new Queue<FixVec2>();
            Assert.True(map.FindPathAsQueue(path, P(20, 47.5f), P(40, 47.5f)));
            Assert.Equal(P(20, 47.5f), path.Peek());
            FixVec2 last = FixVec2.Zero;
            foreach (FixVec2 point in path)
            {
                Assert.False(map.IsBlocked(point));
                last = point;
            }
            Assert.Equal(P(40, 47.5f), last);

            // Leaving the scene drops the map: nothing is blocked any more.
            Scene.Destroy("BilliardsTable_1");
            Assert.False(map.IsBlocked(P(0.5f, 40)));
        }

        // A role held straight at a wall walks up to it and stops there: it slides along no axis
        // that the stick never held.
        [Fact]
        public void ARoleWalkingStraightIntoAWallStopsOnItsLine()
        {
            UseGameData();
            Scene.CreateAsync("BilliardsTable_1", (scene, args) => { });
            SyncLogic logic = AbilityTests.NewBattle(out LogicRole jack, out _);
            jack.Position = P(4, 40);
            GSGameJoystickInputPayload.Instance.SetMoveForward(new Vector2(-1, 0)).SetButtonState(InputButton.Move, InputButtonState.Clicked);
            AbilityTests.Frames(logic, 40);
            Assert.True(jack.Position.x < 3);
            Assert.Equal(P(4, 40).y, jack.Position.y);
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move, InputButtonState.None);
            logic.Stop();
            Scene.Destroy("BilliardsTable_1");
        }
    }
}
