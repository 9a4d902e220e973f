// Stands in for behaviac's Agent: the object a tree acts on. It loads trees, keeps the current one
// and the running state of its nodes, ticks it, and offers the list helpers and the log that the
// exported metadata registers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace behaviac
{
    public class Agent
    {
        private static readonly Dictionary<string, Type> ms_instanceNames = new Dictionary<string, Type>();

        protected int m_contextId;

        private string m_name;
        private readonly Dictionary<string, BehaviorTree> m_trees = new Dictionary<string, BehaviorTree>();
        private BehaviorTree m_current;
        private string m_currentPath;
        private readonly Dictionary<BehaviorNode, NodeState> m_states = new Dictionary<BehaviorNode, NodeState>();

        public Agent()
        {
            m_name = GetType().Name;
        }

        public void SetName(string name)
        {
            m_name = name;
        }

        public string GetName()
        {
            return m_name;
        }

        /// <summary>
        /// Loads the tree at the path (e.g. "NewNoneStopRunning") into this agent; false when the
        /// workspace has no such tree.
        /// </summary>
        public bool btload(string relativePath)
        {
            BehaviorTree tree = Workspace.Instance.LoadBehaviorTree(relativePath);
            if (tree == null)
            {
                return false;
            }
            m_trees[relativePath] = tree;
            return true;
        }

        /// <summary>
        /// Drops the tree; if it was the current one, the agent has no tree to run any more.
        /// </summary>
        public void btunload(string relativePath)
        {
            m_trees.Remove(relativePath);
            if (m_currentPath == relativePath)
            {
                m_current = null;
                m_currentPath = null;
                m_states.Clear();
            }
        }

        /// <summary>
        /// Makes a loaded tree current and starts it afresh on the next tick.
        /// </summary>
        public void btsetcurrent(string relativePath)
        {
            if (!m_trees.ContainsKey(relativePath) && !btload(relativePath))
            {
                return;
            }
            m_current = m_trees[relativePath];
            m_currentPath = relativePath;
            m_states.Clear();
        }

        /// <summary>
        /// Ticks the current tree once: BT_RUNNING while it has work left, BT_INVALID without a tree.
        /// </summary>
        public virtual EBTStatus btexec()
        {
            if (m_current == null)
            {
                return EBTStatus.BT_INVALID;
            }
            return m_current.Exec(this);
        }

        /// <summary>
        /// Sets a member through the property registered under the id (see AgentMetaVisitor).
        /// </summary>
        public void SetVariable<T>(string variableName, uint variableId, T value)
        {
            AgentMetaVisitor.SetProperty(this, variableName, variableId, value);
        }

        internal NodeState GetNodeState(BehaviorNode node)
        {
            NodeState state;
            if (!m_states.TryGetValue(node, out state))
            {
                state = new NodeState();
                m_states[node] = state;
            }
            return state;
        }

        public static void LogMessage(string message)
        {
            Console.WriteLine(message);
        }

        public static void VectorAdd(IList vector, object element)
        {
            vector.Add(element);
        }

        public static void VectorClear(IList vector)
        {
            vector.Clear();
        }

        public static bool VectorContains(IList vector, object element)
        {
            return vector.Contains(element);
        }

        public static int VectorLength(IList vector)
        {
            return vector.Count;
        }

        public static void VectorRemove(IList vector, object element)
        {
            vector.Remove(element);
        }

        /// <summary>
        /// Names an agent type so trees can refer to its instance by that name.
        /// </summary>
        public static void RegisterInstanceName<T>(string name) where T : Agent
        {
            ms_instanceNames[name] = typeof(T);
        }

        public static void UnRegisterInstanceName<T>(string name) where T : Agent
        {
            ms_instanceNames.Remove(name);
        }
    }
}
