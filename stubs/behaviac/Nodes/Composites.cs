// Part of the behaviac stand-in: the composite nodes the exported trees use.
namespace behaviac
{
    /// <summary>
    /// Runs the children in order until one fails or is still running.
    /// </summary>
    public class Sequence : BehaviorNode
    {
        internal override void OnEnter(Agent agent, NodeState state)
        {
            state.Child = 0;
        }

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            while (state.Child < m_children.Count)
            {
                EBTStatus status = m_children[state.Child].Exec(agent);
                if (status != EBTStatus.BT_SUCCESS)
                {
                    return status;
                }
                state.Child++;
            }
            return EBTStatus.BT_SUCCESS;
        }
    }

    /// <summary>
    /// Child 0 is the condition; child 1 runs when it succeeds, child 2 when it fails. A running
    /// branch is resumed without asking the condition again.
    /// </summary>
    public class IfElse : BehaviorNode
    {
        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            if (state.Child < 0)
            {
                EBTStatus condition = m_children[0].Exec(agent);
                if (condition == EBTStatus.BT_RUNNING)
                {
                    return condition;
                }
                state.Child = condition == EBTStatus.BT_SUCCESS ? 1 : 2;
            }
            return m_children[state.Child].Exec(agent);
        }
    }

    /// <summary>
    /// A condition that holds when all its child conditions hold, tested in order.
    /// </summary>
    public class And : BehaviorNode
    {
        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            foreach (BehaviorNode child in m_children)
            {
                EBTStatus status = child.Exec(agent);
                if (status != EBTStatus.BT_SUCCESS)
                {
                    return status;
                }
            }
            return EBTStatus.BT_SUCCESS;
        }
    }

    /// <summary>
    /// Picks one child by the weights of its DecoratorWeight children: with r from m_method in
    /// [0, 1], the first child whose running weight sum reaches r times the total. The chosen child
    /// is kept while it runs.
    /// </summary>
    public class SelectorProbability : BehaviorNode
    {
        protected IMethod m_method;

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            if (state.Child < 0)
            {
                state.Child = Choose(agent);
                if (state.Child < 0)
                {
                    return EBTStatus.BT_FAILURE;
                }
            }
            return m_children[state.Child].Exec(agent);
        }

        private int Choose(Agent agent)
        {
            int total = 0;
            int[] weights = new int[m_children.Count];
            for (int i = 0; i < m_children.Count; i++)
            {
                DecoratorWeight weighted = m_children[i] as DecoratorWeight;
                weights[i] = weighted == null ? 0 : weighted.Weight(agent);
                total += weights[i];
            }

            double threshold = total * System.Convert.ToDouble(m_method.GetValueObject(agent));
            int sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                sum += weights[i];
                if (weights[i] > 0 && sum >= threshold)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
