/*
 * Builds the behavior tree "subtree/stMoveToPlayerAndPaint", which picks one of three weighted
 * branches at random, each calling AIPlayer.LocateToTargetTileWithAction with Fire and
 * TargetType.EnemyNearBy. The branches differ only in the two integer arguments and in weight.
 * Weights 1, 3 and 9 sit on decorators node1, node2 and node3, which wrap actions node5 (6, 10),
 * node4 (3, 6) and node6 (1, 5). The probability selector at the root draws its random value
 * through "Self.AIPlayer::Random()". build_behavior_tree wires these node classes together and ORs
 * each child's event flag into its parent.
 */
using System;

namespace behaviac
{
    [behaviac.GeneratedTypeMetaInfo()]
    class SelectorProbability_bt_subtree_stMoveToPlayerAndPaint_node0 : behaviac.SelectorProbability
    {
        /// <summary>
        /// The constructor already parses the random method, and build_behavior_tree calls
        /// Initialize again with the same string, so m_method ends up parsed from that one string
        /// either way.
        /// </summary>
        public SelectorProbability_bt_subtree_stMoveToPlayerAndPaint_node0()
        {
    		this.Initialize("Self.AIPlayer::Random()");
            
        }

        /// <summary>
        /// Stores the method parsed by AgentMeta.ParseMethod in m_method, which the selector calls
        /// on the agent for its random draw.
        /// </summary>
        public void Initialize(string method)
        {
            m_method = behaviac.AgentMeta.ParseMethod(method);
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node1 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node1()
        {
// The weight decorator is not set to decorate only when its child ends.
m_bDecorateWhenChildEnds = false;

        }

        /// <summary>
        /// A fixed weight, whatever the agent: with the sibling weights 3 and 9 the total is 13, so
        /// this branch is chosen in about 1 of 13 runs, roughly 8%.
        /// </summary>
        protected override int GetWeight(behaviac.Agent pAgent)
        {
            return 1;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stMoveToPlayerAndPaint_node5 : behaviac.Action
    {
        /// <summary>
        /// Arguments passed, in this order, to LocateToTargetTileWithAction; this branch has the
        /// largest pair of the three, 6 and 10.
        /// </summary>
        private int method_p0 = 6;
        private int method_p1 = 10;
        private global::PlayerAction method_p2 = global::PlayerAction.Fire;
        private global::TargetType method_p3 = global::TargetType.EnemyNearBy;

        public Action_bt_subtree_stMoveToPlayerAndPaint_node5()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        /// <summary>
        /// The cast requires an AIPlayer agent, and the status the agent returns becomes this
        /// node's status unchanged.
        /// </summary>
        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToTargetTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node2 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node2()
        {
m_bDecorateWhenChildEnds = false;

        }

        /// <summary>
        /// Weight 3 of a total of 13, so this branch runs in about 23% of draws.
        /// </summary>
        protected override int GetWeight(behaviac.Agent pAgent)
        {
            return 3;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stMoveToPlayerAndPaint_node4 : behaviac.Action
    {
        /// <summary>
        /// Arguments for the weight-3 branch: 3 and 6, with the same action and target type as its
        /// siblings.
        /// </summary>
        private int method_p0 = 3;
        private int method_p1 = 6;
        private global::PlayerAction method_p2 = global::PlayerAction.Fire;
        private global::TargetType method_p3 = global::TargetType.EnemyNearBy;

        public Action_bt_subtree_stMoveToPlayerAndPaint_node4()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToTargetTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node3 : behaviac.DecoratorWeight
    {
        public DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node3()
        {
m_bDecorateWhenChildEnds = false;

        }

        /// <summary>
        /// Weight 9 of 13 makes this the most likely branch, about 69% of draws.
        /// </summary>
        protected override int GetWeight(behaviac.Agent pAgent)
        {
            return 9;
        }
    }

    [behaviac.GeneratedTypeMetaInfo()]
    class Action_bt_subtree_stMoveToPlayerAndPaint_node6 : behaviac.Action
    {
        /// <summary>
        /// Arguments for the most likely branch: 1 and 5, the smallest pair of the three.
        /// </summary>
        private int method_p0 = 1;
        private int method_p1 = 5;
        private global::PlayerAction method_p2 = global::PlayerAction.Fire;
        private global::TargetType method_p3 = global::TargetType.EnemyNearBy;

        public Action_bt_subtree_stMoveToPlayerAndPaint_node6()
        {
m_resultOption = behaviac.EBTStatus.BT_INVALID;

        }

        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            behaviac.EBTStatus result = ((global::AIPlayer)pAgent).LocateToTargetTileWithAction(method_p0, method_p1, method_p2, method_p3);

            return result;
        }
    }
    public static class bt_subtree_stMoveToPlayerAndPaint
    {
        /// <summary>
        /// Attaches node1, node2 and node3 to the selector in that order; changing a weight means
        /// editing the matching GetWeight, not this method.
        /// </summary>
        public static bool build_behavior_tree(behaviac.BehaviorTree bt)
        {
            bt.SetClassNameString("BehaviorTree");
            bt.SetId(-1);
            bt.SetName("subtree/stMoveToPlayerAndPaint");
            bt.IsFSM = false;
            {
                SelectorProbability_bt_subtree_stMoveToPlayerAndPaint_node0 node0 = new SelectorProbability_bt_subtree_stMoveToPlayerAndPaint_node0();
                node0.SetClassNameString("SelectorProbability");
                node0.SetId(0);
                // Same random source string as in the selector's constructor.
                node0.Initialize("Self.AIPlayer::Random()");
                bt.AddChild(node0);
                {
                    DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node1 node1 = new DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node1();
                    node1.SetClassNameString("DecoratorWeight");
                    node1.SetId(1);
                    node0.AddChild(node1);
                    {
                        Action_bt_subtree_stMoveToPlayerAndPaint_node5 node5 = new Action_bt_subtree_stMoveToPlayerAndPaint_node5();
                        node5.SetClassNameString("Action");
                        node5.SetId(5);
                        node1.AddChild(node5);
                        node1.SetHasEvents(node1.HasEvents() | node5.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node1.HasEvents());
                }
                {
                    DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node2 node2 = new DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node2();
                    node2.SetClassNameString("DecoratorWeight");
                    node2.SetId(2);
                    node0.AddChild(node2);
                    {
                        Action_bt_subtree_stMoveToPlayerAndPaint_node4 node4 = new Action_bt_subtree_stMoveToPlayerAndPaint_node4();
                        node4.SetClassNameString("Action");
                        node4.SetId(4);
                        node2.AddChild(node4);
                        node2.SetHasEvents(node2.HasEvents() | node4.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node2.HasEvents());
                }
                {
                    DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node3 node3 = new DecoratorWeight_bt_subtree_stMoveToPlayerAndPaint_node3();
                    node3.SetClassNameString("DecoratorWeight");
                    node3.SetId(3);
                    node0.AddChild(node3);
                    {
                        Action_bt_subtree_stMoveToPlayerAndPaint_node6 node6 = new Action_bt_subtree_stMoveToPlayerAndPaint_node6();
                        node6.SetClassNameString("Action");
                        node6.SetId(6);
                        node3.AddChild(node6);
                        node3.SetHasEvents(node3.HasEvents() | node6.HasEvents());
                    }
                    node0.SetHasEvents(node0.HasEvents() | node3.HasEvents());
                }
                // The tree's flag becomes true if any node below the root reported events.
                bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());
            }
            return true;
        }
    }

}
