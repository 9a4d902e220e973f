/*
 * Finds walkable routes across a bounded tile grid whose blocked tiles come from the map's
 * blocker. FindPathAsQueue is the entry point. It converts both ends from world to grid
 * coordinates and tries a straight-line walk with CanPass when they are close. Otherwise it runs a
 * heap-driven search from the goal back toward the start. The search takes breadcrumbs from the
 * mBreadcrumbCache pool and indexes them per tile in mBreadcrumbMap, which is emptied at the end
 * of each search, so one instance should run one search at a time. In the blocker's show-result
 * mode, each chosen grid cell is also copied into its display path.
 */
namespace DALRITRO.Basic.Navigation.AStar
{

    using DALRITRO.Basic.Collections;
    using System;
	using System.Collections.Generic;
    using UT_Core;
    using DALRITRO.Basic.FixNum;

    /// <summary>
    /// An AStar pathfinder for a bounded tilemap
    /// </summary>
    public class Pathfinder : AbstractTileManager
    {
        public delegate void CheckTileCallbackHandler(int x, int y, bool canpass);

        /// <summary>
        /// Pool that hands out breadcrumbs through Create and takes the returned path's crumbs back
        /// through Recycle.
        /// </summary>
        private BreadcrumbCache mBreadcrumbCache;

        private readonly UnityEngine.Vector2 mSize = new UnityEngine.Vector2();
        /// <summary>
        /// Per-search lookup from a tile's short x and y to the crumb already made for it, so each
        /// tile has at most one crumb.
        /// </summary>
        private readonly BreadcrumbMap mBreadcrumbMap = new BreadcrumbMap();

        public CheckTileCallbackHandler CheckTileCallback;

        /// <summary>
        /// Example: a 100 by 80 grid gives the pool 100 * 80 / 4 = 2000 as its starting size.
        /// </summary>
        public Pathfinder(int width, int height)
        {
            mSize.x = width;
            mSize.y = height;
            
            //给缓存一个初始大小
            this.mBreadcrumbCache = new BreadcrumbCache(width * height / 4);
        }

        public override UnityEngine.Vector2 size
        {
            get { return mSize; }
        }

        /// <summary>
        /// Tiles outside 0..width-1 by 0..height-1 count as walls, so the search never steps off
        /// the grid.
        /// </summary>
        public override bool TileIsPassable(int x, int y)
        {
            return (0 <= x && x < (int)mSize.x && 0 <= y && y < (int)mSize.y && !
                Map.Instance.MapBlocker.isBlock (x, y));
         }
        
        private static bool isLineJumpEnd(Fix val, Fix start, Fix end, Fix diff)
        {
            // True once val has gone past end in the direction of diff; an axis with no step never ends.
            if (diff > Fix.Zero)
            {
                if (val > end)
                    return true;
            }
            else if (diff < Fix.Zero)
            {
                if (val < end)
                    return true;
            }
            return false;
        }

        private static bool isLineJumpEnd(FixVec2 val, FixVec2 start, FixVec2 end, FixVec2 diff)
        {
            // No step at all (start equal to end) ends at once.
            return diff == FixVec2.Zero || isLineJumpEnd(val.x, start.x, end.x, diff.x) || isLineJumpEnd(val.y, start.y, end.y, diff.y);
        }

        /// <summary>
        /// 判断A到B之间是否有障碍物
        /// </summary>
        public bool CanPass(FixVec2 start, FixVec2 end)
        {
            // Steps from start toward end by the normalized direction, testing the tile under each
            // sample by truncating to int. Example: (0.5,0.5) to (3.5,0.5) steps by (1,0), checks
            // tiles x = 0..3, and stops at 4.5 once past end.x.
            FixVec2 dir = end - start;
            dir = dir.Normalize();
            FixVec2 val = start;
            while(!isLineJumpEnd(val, start, end, dir))
            {
                if(!TileIsPassable((int)val.x, (int)val.y))
                {
                    return false;
                }
                val.y = val.y + dir.y;
                val.x = val.x + dir.x;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the search finds nothing; the short straight-line case and a
        /// found path both return true.
        /// </summary>
        public bool FindPathAsQueue(Queue<FixVec2> result, FixVec2 start, FixVec2 end)
        {
            FixVec2 gStart = Map.Instance.MapBlocker.global2GridFix (start);
            FixVec2 gEnd = Map.Instance.MapBlocker.global2GridFix (end);


            result.Clear ();
            // 优化，如果距离很近，直接判断两点之间是不是能通过，不要跑A*
            bool FindAStar = true;
            // The 2.3 bound admits one straight step (1), one diagonal step (about 1.41) and two
            // straight steps (2), but not two diagonal steps (about 2.83), and CanPass must still
            // succeed.
            if ( ((gStart-gEnd).GetMagnitude() <  FixHelper.Float2Fix(2.3f))  && CanPass(gStart, gEnd) )
            {
                FindAStar = false;
            }
            // The queue always starts with the exact world start and, on both returns, ends with
            // the exact world end.
            result.Enqueue (start);
            if (Map.Instance.MapBlocker.mCurrentWorkingMode == BlockerBehavior.WorkingMode.kShowResult) 
            {
                Map.Instance.MapBlocker.mCurrentAstarPath.Clear ();
                Map.Instance.MapBlocker.mCurrentAstarPath.Add (gStart);
            }
            if(FindAStar)
            {
                // Because the search runs from gEnd back to gStart, the returned crumb sits on the
                // start tile and its next links lead toward the end tile, so the waypoints come
                // out in travel order.
                var breadCrumb = FindPath (gStart, gEnd);
                if (breadCrumb == null) {
                    result.Enqueue (end);
                    return false;
                } else {
                    while (breadCrumb != null) {
                        FixVec2 pos = Map.Instance.MapBlocker.grid2GlobalFix (breadCrumb.position);
                        result.Enqueue (pos);

                        if (Map.Instance.MapBlocker.mCurrentWorkingMode == BlockerBehavior.WorkingMode.kShowResult) {
                            Map.Instance.MapBlocker.mCurrentAstarPath.Add (breadCrumb.position);
                        }

                        BreadCrumb temp = breadCrumb;
                        // Next is read before the crumb goes back to the pool.
                        breadCrumb = breadCrumb.next;
                        ((BreadcrumbCache)this.mBreadcrumbCache).Recycle(temp);
                    }
                }
            }
            result.Enqueue(end);
            if (Map.Instance.MapBlocker.mCurrentWorkingMode == BlockerBehavior.WorkingMode.kShowResult) 
            {
                Map.Instance.MapBlocker.mCurrentAstarPath.Add (gEnd);
            }

            return true;
        }

        //根据定点数查询路径
        private BreadCrumb FindPath(FixVec2 start, FixVec2 end)
        {
            return this.FindPathReversed(end, start);
        }

		/// <summary>
		/// By reversing the search direction we can find objects quicker and speed up repathing when needed
		/// </summary>
		private BreadCrumb FindPathReversed(FixVec2 start, FixVec2 end)
        {
            // Truncating to whole tile indices keeps neighbour offsets and map keys aligned with
            // tile cells.
            start.x = (Fix)(int)start.x;
            start.y = (Fix)(int)start.y;
            end.x = (Fix)(int)end.x;
            end.y = (Fix)(int)end.y;
            AbstractTileManager tileManager = this;

            MinHeap<BreadCrumb> heap = new MinHeap<BreadCrumb>();
            mBreadcrumbMap.Clear();

            BreadCrumb nextCrumb;
            int cost;

			var current = mBreadcrumbCache.Create();
			current.position = start;
			current.cost = 0;

			var goal = mBreadcrumbCache.Create();
			goal.position = end;

            mBreadcrumbMap.Add(current);

            heap.Insert(current);
            while (heap.Count > 0)
            {
                current = heap.RemoveRoot();
                // A closed crumb is skipped when later reached from a neighbour.
                current.onClosedList = true;

                for (int i = 0; i < surrounding.Length; ++i)
                {
                    FixVec2 nextPos = new FixVec2(current.position.x + surrounding[i].x, current.position.y + surrounding[i].y);
					var next = tileManager.TileIsPassable((int)nextPos.x, (int)nextPos.y);
                    if (next)
                    {
						nextCrumb = mBreadcrumbMap.Find((short)(int)nextPos.x, (short)(int)nextPos.y);
						if (nextCrumb == null)
						{
							nextCrumb = mBreadcrumbCache.Create();
							nextCrumb.position = nextPos;
							mBreadcrumbMap.Add(nextCrumb);
						}
						if (nextCrumb.onClosedList)
						{
							continue;
						}
						// This is the step cost: 1 for a straight move and 2 for a diagonal, where
						// both axes change.
						int turnPenalty = 0;
						if (current.position.x != nextCrumb.position.x)
						{
							turnPenalty++;
						}
                        if (current.position.y != nextCrumb.position.y)
						{
							turnPenalty++;
						}
						// The squared Chebyshev distance to the search end is added into the
						// stored cost, so it accumulates along the path. Example: from (3,3) with
						// cost 5 to (4,4) with end (7,5): step 2, distance max(3,1) = 3, heuristic
						// 9, cost 5 + 2 + 9 = 16.
						int heuristic = (int)Math.Pow(Math.Max(Math.Abs((int)(end.x - nextCrumb.position.x)), Math.Abs((int)(end.y - nextCrumb.position.y))), 2);

						cost = current.cost + turnPenalty + heuristic;
                        if (cost < nextCrumb.cost)
                        {
                            nextCrumb.cost = cost;
                            nextCrumb.next = current;
                        }
                        if (!nextCrumb.onOpenList)
                        {
                            // The goal is tested when a tile is first reached, before it enters
                            // the heap, so the search stops at discovery.
                            if (nextCrumb.Equals(goal))
                            {
                                nextCrumb.next = current;
                                mBreadcrumbMap.Clear();
                                return nextCrumb;
                            }
                            nextCrumb.onOpenList = true;
                            heap.Insert(nextCrumb);
                        }
                    }
                }
            }
            // The tile map is cleared on both exits so the next search starts without stale
            // crumbs.
            mBreadcrumbMap.Clear();
            return null;
        }

        /// <summary>
        /// Eight neighbour offsets, clockwise from the upper-left diagonal, giving the order in
        /// which neighbours are examined.
        /// </summary>
        private static readonly FixVec2[] surrounding = new FixVec2[]
		{
			new FixVec2((Fix)(-1), (Fix)(+1)),
            new FixVec2((Fix)(+0), (Fix)(+1)),
			new FixVec2((Fix)(+1), (Fix)(+1)),
            new FixVec2((Fix)(+1), (Fix)(+0)),
            new FixVec2((Fix)(+1), (Fix)(-1)),
			new FixVec2((Fix)(+0), (Fix)(-1)),
			new FixVec2((Fix)(-1), (Fix)(-1)),
			new FixVec2((Fix)(-1), (Fix)(+0)),
		};
    }
}
