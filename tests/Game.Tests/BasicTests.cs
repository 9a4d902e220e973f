/*
 * Checks the shared basics that battles are built on. Fixed-point arithmetic and degree-based
 * trigonometry must give pinned raw values. Unit vectors must survive their int encoding. The
 * object cache and the managed-object list must recycle and number objects. The compressed file
 * stream must read back what it wrote. The grid pathfinder must route around walls and refuse
 * enclosed cells. Each test builds its own objects, and only the pathfinder test touches the
 * static scene agent and the Map singleton, which it tears down in finally.
 */
using System.Collections.Generic;
using System.IO;
using DALRITRO.Basic.Cache;
using DALRITRO.Basic.FileSystem;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    public class BasicTests : WorldTest
    {
        // The lockstep battle needs the same bits on every machine: these raw values are pinned.
        [Fact]
        public void FixArithmeticAndTrigonometryGiveThePinnedBits()
        {
            // Cos(180) is -65536 below, so Fix.One is 65536 raw; 1/3 of that is 21845.33,
            // truncated to 21845.
            Assert.Equal(21845, Fix.Ratio(1, 3).Raw);
            Assert.Equal(245760, (Fix.Ratio(3, 2) * Fix.Ratio(5, 2)).Raw);
            // Casting to int truncates toward zero, so -3.5 gives -3, while Floor gives -4.
            Assert.Equal(-3, (int)Fix.Ratio(-7, 2));
            Assert.Equal(-4, (int)FixMath.Floor(Fix.Ratio(-7, 2)));
            Assert.Equal(4, (int)FixMath.Ceiling(Fix.Ratio(7, 2)));
            Assert.True(Fix.Half + Fix.Half == Fix.One && Fix.MinusOne < Fix.Zero);

            // angles are in degrees
            Assert.Equal(32768, FixMath.Sin(30).Raw);
            Assert.Equal(46341, FixMath.Sin(45).Raw);
            Assert.Equal(-32768, FixMath.Sin(-30).Raw);
            // 400 degrees wraps to 40, whose sine is about 0.6428, or 42126/65536.
            Assert.Equal(42126, FixMath.Sin(400).Raw);
            Assert.Equal(32768, FixMath.Cos(60).Raw);
            Assert.Equal(-65536, FixMath.Cos(180).Raw);
            // Atan2 answers in degrees as well: 45 × 65536 = 2949120.
            Assert.Equal(2949120, FixMath.Atan2(1, 1).Raw);
            Assert.Equal(8847360, FixMath.Atan2(1, -1).Raw);
            Assert.Equal(-8847360, FixMath.Atan2(-1, -1).Raw);
            Assert.Equal(11796480, FixMath.Atan2(0, -1).Raw);
            Assert.Equal(2416306, FixMath.Atan2(3, 4).Raw);

            FixVec2 v = new FixVec2(3, 4);
            // The magnitude of (3,4) is 5, or 5 × 65536 = 327680.
            Assert.Equal(327680, v.GetMagnitude().Raw);
            Assert.Equal(new FixVec2(new Fix(39321), new Fix(52428)), v.Normalize());
            Assert.Equal(77791232, v.GetHashCode());
            Assert.Equal(new FixVec2(0, 1), FixHelper.RotateForwardWithAngle(new FixVec2(1, 0), 90));
            Assert.Equal(3481934, FixHelper.CalcForwardAngle(v).Raw);
        }

        [Fact]
        public void NormalizedVectorsSurviveTheWireEncoding()
        {
            // The zero vector and the axis directions must come back bit for bit.
            foreach (FixVec2 v in new[] { FixVec2.Zero, new FixVec2(1, 0), new FixVec2(0, -1), new FixVec2(-1, 0) })
                Assert.Equal(v, FixHelper.DecodeNormalizedFixVec2(FixHelper.EncodeNormalizedFixVec2(v)));

            // (-0.6, 0.8) is not exact in fixed point, so the decoded value may differ by one raw
            // unit.
            FixVec2 dir = new FixVec2(-3, 4).Normalize();
            FixVec2 back = FixHelper.DecodeNormalizedFixVec2(FixHelper.EncodeNormalizedFixVec2(dir));
            Assert.InRange(back.x.Raw - dir.x.Raw, -1, 1);
            Assert.InRange(back.y.Raw - dir.y.Raw, -1, 1);
            // what the receiver decodes encodes to the same int again
            Assert.Equal(FixHelper.EncodeNormalizedFixVec2(dir), FixHelper.EncodeNormalizedFixVec2(back));
        }

        private class Pooled : ManagedRecycableObject
        {
            public int Resets;
            public override void Reset() { Resets++; }
        }

        [Fact]
        public void CacheReusesARecycledObjectWithOneReset()
        {
            ObjectCache cache = new ObjectCache();
            Pooled a = cache.CreateOrReuse<Pooled>();
            a.Recycle();
            // Resets reaches 2 after two Recycle calls and one reuse; the check below pins that
            // count.
            a.Recycle(); // a second recycle is harmless
            Pooled b = cache.CreateOrReuse<Pooled>();
            Pooled c = cache.CreateOrReuse<Pooled>();
            Assert.Same(a, b);
            Assert.NotSame(b, c);
            Assert.Equal(2, b.Resets);
            Assert.Same(cache, b.GetCache());
            // After the reuse, both objects are out of the pool: none recycled, two running.
            cache.Foreach(s => Assert.Equal((0, 2), (s.RecycledCount, s.RunningCount)));

            // managed objects are numbered in the order they are added, and change only at PostUpdate
            CacheableObjectManager<Pooled> manager = new CacheableObjectManager<Pooled>(true);
            manager.AddObject(b);
            manager.AddObject(c);
            // IDs start at 1 in order of adding, but Count stays 0 until PostUpdate applies the
            // additions.
            Assert.Equal((1, 2, 0), (b.ObjectID, c.ObjectID, manager.Count));
            manager.PostUpdate();
            // Removing by ID is also deferred, so Count is still 2 until the next PostUpdate.
            Assert.True(manager.RemoveObjectByID(1));
            Assert.Equal(2, manager.Count);
            manager.PostUpdate();
            Assert.Same(c, Assert.Single(manager));
            // The removed object went back to the cache, so the next request reuses it.
            Assert.Same(b, cache.CreateOrReuse<Pooled>());
        }

        [Fact]
        public void CompressedFileReadsBackAsWritten()
        {
            string root = Path.Combine(Path.GetTempPath(), "basictests-" + System.Guid.NewGuid());
            CompressedFileIO io = new CompressedFileIO(root);
            Assert.True(io.TryOpen("log", true));
            // Space is reserved for the record count, then overwritten through Seek once the
            // records are written.
            Assert.True(io.WriteInt32(0)); // header placeholder
            for (short i = 0; i < 500; i++)
                Assert.True(io.WriteInt16(i) && io.WriteByte(7));
            Assert.True(io.WriteUtf8String("玩家 one"));
            Assert.True(io.Seek(0, SeekOrigin.Begin) && io.WriteInt32(500) && io.TryClose());

            byte[] file = File.ReadAllBytes(Path.Combine(root, "log"));
            // 0x1f 0x8b is the gzip magic number; 1500 bytes of repetitive records compress below
            // 1000.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, file[..2]); // gzip
            Assert.True(file.Length < 1000);

            Assert.True(io.TryOpen("log", false));
            Assert.True(io.ReadInt32(out int count) && count == 500);
            for (short i = 0; i < 500; i++)
                Assert.True(io.ReadInt16(out short s) && s == i && io.ReadByte(out byte b) && b == 7);
            Assert.True(io.ReadUtf8String(out string name));
            Assert.Equal("玩家 one", name);
            // Reading past the last record fails rather than returning data.
            Assert.False(io.ReadByte(out _));
            Assert.True(io.TryClose());
            Assert.False(io.TryOpen("missing", false));
            Directory.Delete(root, true);
        }

        // A 12x8 grid of unit cells: a wall at x=5 open only at y=6..7, and cell (9,2) walled in.
        [Fact]
        public void PathfinderGoesAroundBlockedCellsAndNotIntoAClosedArea()
        {
            BattleMapTests.UseGameData();
            GameObject go = new GameObject("blocker");
            go.transform.SetParent(Agent.scenes.transform, false);
            BlockerBehavior blocker = go.AddComponent<BlockerBehavior>();
            blocker.mapWidth = 12;
            blocker.mapHeight = 8;
            blocker.mapGridSize = 1;
            // The blocks array is filled by setBlock before LoadMap, which reads it.
            blocker.blocks = new byte[12 * 8];
            for (int y = 0; y <= 5; y++)
                blocker.setBlock(5, y, 1);
            for (int x = 8; x <= 10; x++)
                for (int y = 1; y <= 3; y++)
                    blocker.setBlock(x, y, (byte)(x == 9 && y == 2 ? 0 : 1));
            Map map = Map.Instance;
            map.LoadMap();
            try
            {
                // (1.5,1.5) is the centre of cell (1,1), on the left side of the wall.
                FixVec2 start = new FixVec2(Fix.Ratio(3, 2), Fix.Ratio(3, 2));
                Queue<FixVec2> path = new Queue<FixVec2>();
                Assert.True(map.FindPathAsQueue(path, start, new FixVec2(Fix.Ratio(15, 2), Fix.Ratio(3, 2))));
                Assert.All(path, p => Assert.False(map.IsBlocked(p)));
                // The wall blocks y=0..5, so any route to (7.5,1.5) must pass through a point with
                // y of 6 or more.
                Assert.Contains(path, p => p.y >= 6);   // through the gap
                // (9.5,2.5) is the centre of the enclosed cell, so no path exists.
                Assert.False(map.FindPathAsQueue(path, start, new FixVec2(Fix.Ratio(19, 2), Fix.Ratio(5, 2))));
            }
            finally
            {
                // Removing the blocker and destroying the map keeps later tests from seeing this
                // grid.
                Object.DestroyImmediate(go);
                map.Destroy();
            }
        }
    }
}
