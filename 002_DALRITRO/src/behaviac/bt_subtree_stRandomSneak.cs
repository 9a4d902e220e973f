/*
 * Builds the behavior tree "subtree/stRandomSneak", which picks one of three weighted branches,
 * each asking the AIPlayer to move to a faction tile with the Sneak action. Decorators node1,
 * node3 and node5 carry weights 1, 1 and 10, for a total of 12. They wrap actions node4 (10, 15,
 * MySideAndEmptySide), node2 (3, 10, MySideAndEmptySide) and node6 (1, 3, OtherSideAndEmptySide).
 * The root selector draws through "Self.AIPlayer::Random()", and build_behavior_tree ORs event
 * flags upward.
 */
using System;

namespace behaviac
{
    [behaviac.GeneratedTypeMetaInfo()]
    class SelectorProbability_bt_subtree_stRandomSneak_node0 : behaviac.SelectorProbability
    {
        /// <summary>
        /// The same method string is parsed again by build_behavior_tree.
        /// </summary>
        public SelectorProbability_bt_subtree_stRandomSneak_node0()
        {
    		this.Initialize("Self.AIPlayer::Random()");
            
        }

        public void Initialize(string method)
        {
            m_method = behaviac.AgentMeta.ParseMethod(method);
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stRandomSneak_node1 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stRandomSneak_node1()
        {
// The weight decorator is not set to decorate only when its child ends.
m_bDecorateWhenChildEnds = false;

        }

        /// <summary>
        /// Weight 1 of a total of 12, so this branch runs in about 8% of draws.
        /// </summary>
        protected override int GetWeight(behaviac.Agent pAgent)
        {
            return 1;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stRandomSneak_node4 : behaviac.Action
    {
        /// <summary>
        /// Arguments for the first branch: the largest pair, 10 and 15, with Sneak toward
        /// MySideAndEmptySide.
        /// </summary>
        private int method_p0 = 10;
        private int method_p1 = 15;
        private global::PlayerAction method_p2 = global::PlayerAction.Sneak;
        private global::TargetFaction method_p3 = global::TargetFaction.MySideAndEmptySide;

        public Action_bt_subtree_stRandomSneak_node4()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        /// <summary>
        /// The cast requires an AIPlayer agent, and its returned status is this node's status.
        /// </summary>
        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stRandomSneak_node3 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stRandomSneak_node3()
        {
m_bDecorateWhenChildEnds = false;

        }

        /// <summary>
        /// Also weight 1, so this branch has the same 1-in-12 chance as the first.
        /// </summary>
        protected override int GetWeight(behaviac.Agent pAgent)
        {
            return 1;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stRandomSneak_node2 : behaviac.Action
    {
        /// <summary>
        /// Arguments for the second branch: 3 and 10, with the same action and faction as the
        /// first.
        /// </summary>
        private int method_p0 = 3;
        private int method_p1 = 10;
        private global::PlayerAction method_p2 = global::PlayerAction.Sneak;
        private global::TargetFaction method_p3 = global::TargetFaction.MySideAndEmptySide;

        public Action_bt_subtree_stRandomSneak_node2()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stRandomSneak_node5 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stRandomSneak_node5()
        {
m_bDecorateWhenChildEnds = false;

        }

        protected override int GetWeight(behaviac.Agent pAgent)
        {
            // Weight 10 of 12, about 83%, makes this the usual choice.
            return 10;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stRandomSneak_node6 : behaviac.Action
    {
        /// <summary>
        /// Arguments for the most likely branch: 1 and 3, and the only branch that targets
        /// OtherSideAndEmptySide.
        /// </summary>
        private int method_p0 = 1;
        private int method_p1 = 3;
        private global::PlayerAction method_p2 = global::PlayerAction.Sneak;
        private global::TargetFaction method_p3 = global::TargetFaction.OtherSideAndEmptySide;

        public Action_bt_subtree_stRandomSneak_node6()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    public static class bt_subtree_stRandomSneak
    {
        /// <summary>
        /// Children attach in the order node1, node3, node5, which differs from their ids; that
        /// order is the selector's child order.
        /// </summary>
        public static bool build_behavior_tree(behaviac.BehaviorTree bt)
        {
            bt.SetClassNameString("BehaviorTree");
            bt.SetId(-1);
            bt.SetName("subtree/stRandomSneak");
            bt.IsFSM = false;
            {
                SelectorProbability_bt_subtree_stRandomSneak_node0 node0 = new SelectorProbability_bt_subtree_stRandomSneak_node0();
                node0.SetClassNameString("SelectorProbability");
                node0.SetId(0);
                node0.Initialize("Self.AIPlayer::Random()");
                bt.AddChild(node0);
                {
                    DecoratorWeight_bt_subtree_stRandomSneak_node1 node1 = new DecoratorWeight_bt_subtree_stRandomSneak_node1();
                    node1.SetClassNameString("DecoratorWeight");
                    node1.SetId(1);
                    node0.AddChild(node1);
                    {
                        Action_bt_subtree_stRandomSneak_node4 node4 = new Action_bt_subtree_stRandomSneak_node4();
                        node4.SetClassNameString("Action");
                        node4.SetId(4);
                        node1.AddChild(node4);
                        node1.SetHasEvents(node1.HasEvents() | node4.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node1.HasEvents());
                }
                {
                    DecoratorWeight_bt_subtree_stRandomSneak_node3 node3 = new DecoratorWeight_bt_subtree_stRandomSneak_node3();
                    node3.SetClassNameString("DecoratorWeight");
                    node3.SetId(3);
                    node0.AddChild(node3);
                    {
                        Action_bt_subtree_stRandomSneak_node2 node2 = new Action_bt_subtree_stRandomSneak_node2();
                        node2.SetClassNameString("Action");
                        node2.SetId(2);
                        node3.AddChild(node2);
                        node3.SetHasEvents(node3.HasEvents() | node2.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node3.HasEvents());
                }
                {
                    DecoratorWeight_bt_subtree_stRandomSneak_node5 node5 = new DecoratorWeight_bt_subtree_stRandomSneak_node5();
                    node5.SetClassNameString("DecoratorWeight");
                    node5.SetId(5);
                    node0.AddChild(node5);
                    {
                        Action_bt_subtree_stRandomSneak_node6 node6 = new Action_bt_subtree_stRandomSneak_node6();
                        node6.SetClassNameString("Action");
                        node6.SetId(6);
                        node5.AddChild(node6);
                        node5.SetHasEvents(node5.HasEvents() | node6.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node5.HasEvents());
                }
                // The tree reports events if any of the three branches does.
                bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());
            }
            return true;
        }
    }

}
