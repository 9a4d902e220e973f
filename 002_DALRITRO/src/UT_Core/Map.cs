namespace UT_Core
{
    using System.Collections.Generic;
    using DALRITRO.Basic.FixNum;
    using DALRITRO.Basic.Navigation.AStar;
    using UnityEngine;

    /// <summary>
    /// The walkable grid of the loaded scene: the BlockerBehavior on the scene's "blocker" object
    /// and an A* pathfinder over it. Every position taken here is in world coordinates; the
    /// blocker's grid size turns it into a cell. Cells off the grid count as blocked. With no map
    /// loaded nothing is blocked.
    /// </summary>
    public class Map
    {
        private static Map m_instance;

        private BlockerBehavior m_blocker;
        private Pathfinder m_pathfinder;

        public static Map Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Map();
                }
                return m_instance;
            }
        }

        public BlockerBehavior MapBlocker
        {
            get { return m_blocker; }
        }

        /// <summary>
        /// Takes the blocker that Scene has put under the scenes root as "blocker".
        /// </summary>
        public void LoadMap()
        {
            m_blocker = null;
            m_pathfinder = null;
            GameObject go = Agent.scenes != null ? Agent.scenes.GetGameObject("blocker") : null;
            if (go == null)
            {
                UT_Utility.TDebug.LogError("Map: the scene has no blocker");
                return;
            }
            m_blocker = go.GetComponent<BlockerBehavior>();
            // A blocker without cells (a placeholder) leaves the map open.
            if (m_blocker != null && m_blocker.blocks != null && m_blocker.blocks.Length > 0)
            {
                m_pathfinder = new Pathfinder(m_blocker.mapWidth, m_blocker.mapHeight);
            }
        }

        public void Destroy()
        {
            m_blocker = null;
            m_pathfinder = null;
        }

        public bool IsBlocked(FixVec2 worldPos)
        {
            if (m_pathfinder == null)
            {
                return false;
            }
            FixVec2 grid = m_blocker.global2GridFix(worldPos);
            // A cast truncates toward zero, so -0.5 would read cell 0; negative positions are off
            // the grid.
            if (grid.x < Fix.Zero || grid.y < Fix.Zero)
            {
                return true;
            }
            return !m_pathfinder.TileIsPassable((int)grid.x, (int)grid.y);
        }

        /// <summary>
        /// True when the straight line between the two positions crosses no blocked cell.
        /// </summary>
        public bool CanPass(FixVec2 worldFrom, FixVec2 worldTo)
        {
            if (m_pathfinder == null)
            {
                return true;
            }
            return m_pathfinder.CanPass(m_blocker.global2GridFix(worldFrom), m_blocker.global2GridFix(worldTo));
        }

        /// <summary>
        /// Fills result with world positions from start to end; false when no path was found.
        /// </summary>
        public bool FindPathAsQueue(Queue<FixVec2> result, FixVec2 worldStart, FixVec2 worldEnd)
        {
            if (m_pathfinder == null)
            {
                result.Clear();
                result.Enqueue(worldStart);
                result.Enqueue(worldEnd);
                return true;
            }
            return m_pathfinder.FindPathAsQueue(result, worldStart, worldEnd);
        }
    }
}
