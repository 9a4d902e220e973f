// Part of the behaviac stand-in: the leaf nodes the exported trees use. The exported classes write
// update_impl (or GetFrames, GetReferencedTree); these bases run it.
namespace behaviac
{
    /// <summary>
    /// Calls the agent. With m_resultOption BT_INVALID the call's status is the result (so a move
    /// can stay running); otherwise the option is.
    /// </summary>
    public class Action : BehaviorNode
    {
        protected EBTStatus m_resultOption = EBTStatus.BT_INVALID;

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            EBTStatus status = update_impl(agent, EBTStatus.BT_RUNNING);
            return m_resultOption == EBTStatus.BT_INVALID ? status : m_resultOption;
        }
    }

    /// <summary>
    /// Tests the agent: success or failure from update_impl.
    /// </summary>
    public class Condition : BehaviorNode
    {
    }

    /// <summary>
    /// Sets an agent member in update_impl.
    /// </summary>
    public class Assignment : BehaviorNode
    {
    }

    /// <summary>
    /// Runs until GetFrames frames of the workspace clock have passed since it began; 0 ends at once.
    /// </summary>
    public class WaitFrames : BehaviorNode
    {
        protected virtual int GetFrames(Agent pAgent)
        {
            return 0;
        }

        internal override void OnEnter(Agent agent, NodeState state)
        {
            state.Start = Workspace.Instance.FrameSinceStartup;
            state.Count = GetFrames(agent);
        }

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            bool done = Workspace.Instance.FrameSinceStartup - state.Start >= state.Count;
            return done ? EBTStatus.BT_SUCCESS : EBTStatus.BT_RUNNING;
        }
    }

    /// <summary>
    /// Runs another tree, loaded by the path GetReferencedTree gives, as if it stood here.
    /// </summary>
    public class ReferencedBehavior : BehaviorNode
    {
        public virtual string GetReferencedTree(Agent pAgent)
        {
            return null;
        }

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            BehaviorTree tree = Workspace.Instance.LoadBehaviorTree(GetReferencedTree(agent));
            return tree == null ? EBTStatus.BT_FAILURE : tree.Exec(agent);
        }
    }
}
