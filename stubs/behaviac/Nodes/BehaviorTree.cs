// Stands in for behaviac's BehaviorTree: the root that an exported build_behavior_tree fills with
// one top node; a tick of the tree is a tick of that node.
namespace behaviac
{
    public class BehaviorTree : BehaviorNode
    {
        protected string m_name;

        public bool IsFSM { get; set; }

        public void SetName(string name)
        {
            m_name = name;
        }

        internal override EBTStatus Update(Agent agent, NodeState state)
        {
            return m_children.Count == 0 ? EBTStatus.BT_FAILURE : m_children[0].Exec(agent);
        }
    }
}
