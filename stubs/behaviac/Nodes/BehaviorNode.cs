// Stands in for behaviac's node base. A node is built once per tree and shared by every agent
// that runs the tree; what a node remembers between ticks (running child, wait start, passes)
// lives in the agent's NodeState for it.
using System.Collections.Generic;

namespace behaviac
{
    public class BehaviorNode
    {
        protected readonly List<BehaviorNode> m_children = new List<BehaviorNode>();
        protected string m_className;
        protected int m_id;
        protected bool m_bHasEvents;

        public void SetClassNameString(string className)
        {
            m_className = className;
        }

        public void SetId(int id)
        {
            m_id = id;
        }

        public void AddChild(BehaviorNode child)
        {
            m_children.Add(child);
        }

        public bool HasEvents()
        {
            return m_bHasEvents;
        }

        public void SetHasEvents(bool hasEvents)
        {
            m_bHasEvents = hasEvents;
        }

        /// <summary>
        /// One tick for the agent: a node that did not end last tick resumes where it was,
        /// otherwise it starts afresh.
        /// </summary>
        internal EBTStatus Exec(Agent agent)
        {
            NodeState state = agent.GetNodeState(this);
            if (!state.Running)
            {
                state.Child = -1;
                state.Count = 0;
                OnEnter(agent, state);
            }
            EBTStatus status = Update(agent, state);
            state.Running = status == EBTStatus.BT_RUNNING;
            return status;
        }

        internal virtual void OnEnter(Agent agent, NodeState state)
        {
        }

        internal virtual EBTStatus Update(Agent agent, NodeState state)
        {
            return update_impl(agent, EBTStatus.BT_RUNNING);
        }

        /// <summary>
        /// The work of a leaf, written by the exported node classes.
        /// </summary>
        protected virtual EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
        {
            return EBTStatus.BT_FAILURE;
        }
    }
}
