/*
 * Builds the behavior tree registered as "subtree/stMoveForwardAndPaint" and defines one of its
 * action nodes, which makes the AIPlayer agent move to a faction tile and fire.
 * build_behavior_tree attaches a probability selector at the root, three weight decorators under
 * it, and one action under each decorator. After each child is attached, the child's event flag is
 * ORed into its parent, so the flag rises up to the tree. The selector takes its random source
 * from the agent method "Self.AIPlayer::Random()".
 */
using System;

namespace behaviac
{
    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stMoveForwardAndPaint_node6 : behaviac.Action
    {
        /// <summary>
        /// Fixed arguments passed, in this order, to AIPlayer.LocateToFactionTileWithAction on
        /// every update; they are not read from the agent.
        /// </summary>
        private int method_p0 = 1;
        private int method_p1 = 3;
        private global::PlayerAction method_p2 = global::PlayerAction.Fire;
        private global::TargetFaction method_p3 = global::TargetFaction.All;

        public Action_bt_subtree_stMoveForwardAndPaint_node6()
        {
// BT_INVALID sets no fixed result option, so the node's status is the value that update_impl
// returns.
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            // The cast requires the running agent to be an AIPlayer; any other agent type throws
            // InvalidCastException here.
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    public static class bt_subtree_stMoveForwardAndPaint
    {
        /// <summary>
        /// Nodes are created and attached parent first, children in order, so the order of AddChild
        /// calls sets the child order under each parent.
        /// </summary>
        public static bool build_behavior_tree(behaviac.BehaviorTree bt)
        {
            bt.SetClassNameString("BehaviorTree");
            // The tree itself takes id -1, and its nodes take the ids the designer gave them,
            // which need not follow attachment order.
            bt.SetId(-1);
            bt.SetName("subtree/stMoveForwardAndPaint");
            bt.IsFSM = false;
            {
                SelectorProbability_bt_subtree_stMoveForwardAndPaint_node0 node0 = new SelectorProbability_bt_subtree_stMoveForwardAndPaint_node0();
                node0.SetClassNameString("SelectorProbability");
                node0.SetId(0);
                node0.Initialize("Self.AIPlayer::Random()");
                bt.AddChild(node0);
                {
                    DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node1 node1 = new DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node1();
                    node1.SetClassNameString("DecoratorWeight");
                    node1.SetId(1);
                    node0.AddChild(node1);
                    {
                        Action_bt_subtree_stMoveForwardAndPaint_node5 node5 = new Action_bt_subtree_stMoveForwardAndPaint_node5();
                        node5.SetClassNameString("Action");
                        node5.SetId(5);
                        node1.AddChild(node5);
                        // The OR keeps a parent's flag true once any child reports events; each
                        // parent is updated only after its child is fully built.
                        node1.SetHasEvents(node1.HasEvents() | node5.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node1.HasEvents());
                }
                {
                    DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node2 node2 = new DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node2();
                    node2.SetClassNameString("DecoratorWeight");
                    node2.SetId(2);
                    node0.AddChild(node2);
                    {
                        Action_bt_subtree_stMoveForwardAndPaint_node4 node4 = new Action_bt_subtree_stMoveForwardAndPaint_node4();
                        node4.SetClassNameString("Action");
                        node4.SetId(4);
                        node2.AddChild(node4);
                        node2.SetHasEvents(node2.HasEvents() | node4.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node2.HasEvents());
                }
                {
                    DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node3 node3 = new DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node3();
                    node3.SetClassNameString("DecoratorWeight");
                    node3.SetId(3);
                    node0.AddChild(node3);
                    {
                        Action_bt_subtree_stMoveForwardAndPaint_node6 node6 = new Action_bt_subtree_stMoveForwardAndPaint_node6();
                        node6.SetClassNameString("Action");
                        node6.SetId(6);
                        node3.AddChild(node6);
                        node3.SetHasEvents(node3.HasEvents() | node6.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node3.HasEvents());
                }
                bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());
            }
            // Always reports success; no step here checks for failure.
            return true;
        }
    }

}
