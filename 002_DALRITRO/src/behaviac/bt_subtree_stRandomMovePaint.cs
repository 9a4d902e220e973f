/*
 * Builds the behavior tree "subtree/stRandomMovePaint": a probability selector with a single
 * weighted branch, whose action makes the AIPlayer move to a tile of
 * TargetFaction.OtherSideAndEmptySide and fire. The selector draws through
 * "Self.AIPlayer::Random()", and build_behavior_tree ORs each child's event flag into its parent.
 */
using System;

namespace behaviac
{
    [behaviac.GeneratedTypeMetaInfo()]
    class SelectorProbability_bt_subtree_stRandomMovePaint_node0 : behaviac.SelectorProbability
    {
        /// <summary>
        /// build_behavior_tree calls Initialize again with the same string after construction.
        /// </summary>
        public SelectorProbability_bt_subtree_stRandomMovePaint_node0()
        {
    		this.Initialize("Self.AIPlayer::Random()");
            
        }

        public void Initialize(string method)
        {
            m_method = behaviac.AgentMeta.ParseMethod(method);
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stRandomMovePaint_node5 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stRandomMovePaint_node5()
        {
// The weight decorator is not set to decorate only when its child ends.
m_bDecorateWhenChildEnds = false;

        }

        /// <summary>
        /// As the only child of the selector, this branch holds the whole total weight, 4 of 4, so
        /// it is chosen on every draw; the value only matters if siblings are added.
        /// </summary>
        protected override int GetWeight(behaviac.Agent pAgent)
        {
            return 4;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stRandomMovePaint_node6 : behaviac.Action
    {
        /// <summary>
        /// Arguments passed, in this order, to LocateToFactionTileWithAction: 1, 5, Fire and
        /// OtherSideAndEmptySide.
        /// </summary>
        private int method_p0 = 1;
        private int method_p1 = 5;
        private global::PlayerAction method_p2 = global::PlayerAction.Fire;
        private global::TargetFaction method_p3 = global::TargetFaction.OtherSideAndEmptySide;

        public Action_bt_subtree_stRandomMovePaint_node6()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        /// <summary>
        /// Requires an AIPlayer agent; the agent's returned status is passed through as the node's
        /// status.
        /// </summary>
        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    public static class bt_subtree_stRandomMovePaint
    {
        /// <summary>
        /// Builds selector node0, decorator node5 and action node6 in that order, one level at a
        /// time.
        /// </summary>
        public static bool build_behavior_tree(behaviac.BehaviorTree bt)
        {
            bt.SetClassNameString("BehaviorTree");
            bt.SetId(-1);
            bt.SetName("subtree/stRandomMovePaint");
            bt.IsFSM = false;
            {
                SelectorProbability_bt_subtree_stRandomMovePaint_node0 node0 = new SelectorProbability_bt_subtree_stRandomMovePaint_node0();
                node0.SetClassNameString("SelectorProbability");
                node0.SetId(0);
                node0.Initialize("Self.AIPlayer::Random()");
                bt.AddChild(node0);
                {
                    DecoratorWeight_bt_subtree_stRandomMovePaint_node5 node5 = new DecoratorWeight_bt_subtree_stRandomMovePaint_node5();
                    node5.SetClassNameString("DecoratorWeight");
                    node5.SetId(5);
                    node0.AddChild(node5);
                    {
                        Action_bt_subtree_stRandomMovePaint_node6 node6 = new Action_bt_subtree_stRandomMovePaint_node6();
                        node6.SetClassNameString("Action");
                        node6.SetId(6);
                        node5.AddChild(node6);
                        node5.SetHasEvents(node5.HasEvents() | node6.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node5.HasEvents());
                }
                // The tree's event flag comes only from this one branch.
                bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());
            }
            return true;
        }
    }

}
