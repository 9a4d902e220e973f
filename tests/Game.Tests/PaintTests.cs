using System.Collections.Generic;
using Assets.Target.App.Game.Managers;
using Assets.Target.App.Game.Modules;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Sync.Controllers;
using com.chameleon.moba.entitys;
using DALRITRO.Basic.FixNum;
using Xunit;

namespace Game.Tests
{
    public class PaintTests : WorldTest
    {
        static PaintMarkManager NewGround()
        {
            PaintMarkManager ground = new PaintMarkManager();
            ground.Load();
            // the grid PaintManagerModule.Init asks for
            ground.InitMap(FixVec2.Zero, new FixVec2(64, 96));
            return ground;
        }

        // Each side's share is its count of tiles; repainting moves tiles from one side to the other.
        [Fact]
        public void PaintCountsTilesPerFactionAndRepaintingTakesThemOver()
        {
            PaintMarkManager ground = NewGround();
            byte red = (byte)Faction.Red, blue = (byte)Faction.Blue;
            Assert.Equal(64 * 96, ground.TotalTileCount);

            Fix won = ground.PaintOnWorldPos(Fix.Zero, 10, 10, 1, 7, red);
            Assert.True(won > Fix.Zero);
            Assert.Equal((float)won, ground.GetPaintResult()[red]);
            Assert.Equal(red, ground.GetFactionOnWorldPos(10, 10));
            Assert.Equal(0, ground.GetFactionOnWorldPos(30, 30));

            // Painting own ground again wins nothing.
            Assert.Equal(Fix.Zero, ground.PaintOnWorldPos(Fix.One, 10, 10, 1, 7, red));

            // Blue paints the same spot later and takes every tile.
            Assert.Equal(won, ground.PaintOnWorldPos(Fix.Ratio(2, 1), 10, 10, 1, 7, blue));
            Dictionary<byte, float> result = ground.GetPaintResult();
            Assert.Equal(0f, result[red]);
            Assert.Equal((float)won, result[blue]);
            Assert.Equal(blue, ground.GetFactionOnWorldPos(10, 10));

            // A stamp older than the tile's paint does not override it.
            Assert.Equal(Fix.Zero, ground.PaintOnWorldPos(Fix.One, 10, 10, 1, 7, red));

            // A circle of radius 3 covers more than a level-4 stamp.
            Fix circle = ground.PaintCircle(Fix.Ratio(3, 1), new FixVec2(40, 40), 3, 1, 4, Faction.Red);
            Fix stamp = ground.PaintOnWorldPos(Fix.Ratio(3, 1), 50, 50, 1, 4, red);
            Assert.True(circle > stamp && stamp > Fix.Zero);
        }
    
        // Jack's shot paints its path blue through PaintGroundAction, each tile won counted in his
        // score; the factor under him follows the tile he stands on, and with it his speed scale.
        [Fact]
        public void FiringPaintsTheShootersTilesAndTheFactorFollowsTheTile()
        {
            SyncLogic logic = AbilityTests.NewBattle(out LogicRole jack, out _);
            PaintManagerModule paint = UT_Core.Module.FindModule<PaintManagerModule>();
            Assert.Equal(Fix.Zero, jack.AbilitySystem.GetFactorFactor());
            AbilityTests.Fire(logic, true);
            AbilityTests.Fire(logic, false);

            Assert.Equal((byte)Faction.Blue, paint.GetWorldPosFaction(new FixVec2(30, 42)));
            paint.GetBattleResult(out float blue, out float red, out float total);
            Assert.True(blue > 0 && red == 0);
            Assert.Equal(blue, (float)jack.AbilitySystem.Properties[PropertyKey.Score].Value);
            Assert.Equal(Fix.One, jack.AbilitySystem.GetFactorFactor());

            paint.Paint(jack.context.LogicTime, jack.Position, Faction.Red, 7);
            AbilityTests.Frames(logic, 1);
            Assert.Equal(-Fix.One, jack.AbilitySystem.GetFactorFactor());
            Assert.Equal(0.4f, (float)jack.AbilitySystem.Properties[PropertyKey.MoveSpeedFactionScale].Value, 3);
        }
    }
}
