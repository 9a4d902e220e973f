// Part of the behaviac stand-in: the decorator nodes the exported trees use.
namespace behaviac
{
    /// <summary>
    /// A node with one child whose result it passes on or reworks.
    /// </summary>
    public class DecoratorNode : BehaviorNode
    {
        // Set by the exported classes: true when the decorator acts on its child's end (loops),
        // false when it only lends the child a value (weights).
        protected bool m_bDecorateWhenChildEnds;

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            return m_children[0].Exec(agent);
        }
    }

    /// <summary>
    /// Runs its child GetCount times (-1: forever), whatever the child returns, then succeeds.
    /// Unless m_bDoneWithinFrame is set, a pass that ends makes the loop wait for the next tick;
    /// an endless loop always does.
    /// </summary>
    public class DecoratorLoop : DecoratorNode
    {
        protected bool m_bDoneWithinFrame;

        protected virtual int GetCount(Agent pAgent)
        {
            return -1;
        }

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            int count = GetCount(agent);
            while (true)
            {
                if (m_children[0].Exec(agent) == EBTStatus.BT_RUNNING)
                {
                    return EBTStatus.BT_RUNNING;
                }
                state.Count++;
                if (count >= 0 && state.Count >= count)
                {
                    return EBTStatus.BT_SUCCESS;
                }
                if (!m_bDoneWithinFrame || count < 0)
                {
                    return EBTStatus.BT_RUNNING;
                }
            }
        }
    }

    /// <summary>
    /// Passes its child on; its weight is what a SelectorProbability chooses by.
    /// </summary>
    public class DecoratorWeight : DecoratorNode
    {
        protected virtual int GetWeight(Agent pAgent)
        {
            return 0;
        }

        internal int Weight(Agent agent)
        {
            return GetWeight(agent);
        }
    }
}
