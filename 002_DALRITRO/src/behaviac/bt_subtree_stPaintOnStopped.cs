/*
 * Builds the behavior tree "subtree/stPaintOnStopped", which checks the AIPlayer's bullet
 * percentage and runs one of two other trees. An IfElse root takes the bullet condition as its
 * first child, "subtree/stRandomSneak" as the branch for success, and
 * "subtree/stMoveForwardAndPaint" as the branch for failure. Each referenced-behavior node loads
 * its tree when it is constructed, so that tree's event flag can be merged into this one.
 */
namespace behaviac
{
    [behaviac.GeneratedTypeMetaInfo()]

    class Condition_bt_subtree_stPaintOnStopped_node8 : behaviac.Condition
    {
        public Condition_bt_subtree_stPaintOnStopped_node8()
        {
        }

        /// <summary>
        /// Succeeds only when CheckBulletPercent is strictly below 0.4: 0.25 succeeds and leads to
        /// the sneak tree, while exactly 0.4 or more fails and leads to the move-forward tree.
        /// </summary>
        protected override behaviac.EBTStatus update_impl(behaviac.Agent pAgent, behaviac.EBTStatus childStatus)
        {
            float right_value = ((global::AIPlayer)pAgent).CheckBulletPercent();
            float right_bulletPercentArray0 = 0.4f;
            bool opr_result = (((right_value) < (right_bulletPercentArray0)) ? true : false);

            return opr_result ? behaviac.EBTStatus.BT_SUCCESS : behaviac.EBTStatus.BT_FAILURE;
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class ReferencedBehavior_bt_subtree_stPaintOnStopped_node9 : behaviac.ReferencedBehavior
    {
        /// <summary>
        /// GetReferencedTree ignores its agent, so calling it with null is enough to learn the tree
        /// name at construction; if loading returns null, m_bHasEvents stays as it was.
        /// </summary>
        public ReferencedBehavior_bt_subtree_stPaintOnStopped_node9()
        {
            string referenced_tree = this.GetReferencedTree(null);

            if (!string.IsNullOrEmpty(referenced_tree))
            {
                var bt = behaviac.Workspace.Instance.LoadBehaviorTree(referenced_tree);
                if (bt != null)
                {
                    m_bHasEvents |= bt.HasEvents();
                }
            }
        }

        /// <summary>
        /// A fixed tree name, the same for every agent.
        /// </summary>
        public override string GetReferencedTree(behaviac.Agent pAgent)
        {
            return "subtree/stRandomSneak";
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class ReferencedBehavior_bt_subtree_stPaintOnStopped_node0 : behaviac.ReferencedBehavior
    {
        public ReferencedBehavior_bt_subtree_stPaintOnStopped_node0()
        {
            string referenced_tree = this.GetReferencedTree(null);

            if (!string.IsNullOrEmpty(referenced_tree))
            {
                var bt = behaviac.Workspace.Instance.LoadBehaviorTree(referenced_tree);
                if (bt != null)
                {
                    m_bHasEvents |= bt.HasEvents();
                }
            }
        }

        public override string GetReferencedTree(behaviac.Agent pAgent)
        {
            // The branch for a bullet percentage of 0.4 or more.
            return "subtree/stMoveForwardAndPaint";
        }
    }

    public static class bt_subtree_stPaintOnStopped
    {
        public static bool build_behavior_tree(behaviac.BehaviorTree bt)
        {
            bt.SetClassNameString("BehaviorTree");
            bt.SetId(-1);
            bt.SetName("subtree/stPaintOnStopped");
            bt.IsFSM = false;
            {
                // IfElse reads its children by position: the condition first, then the branch for
                // success, then the branch for failure, so the AddChild order below must not
                // change.
                behaviac.IfElse node5 = new behaviac.IfElse();
                node5.SetClassNameString("IfElse");
                node5.SetId(5);
                bt.AddChild(node5);
                {
                    Condition_bt_subtree_stPaintOnStopped_node8 node8 = new Condition_bt_subtree_stPaintOnStopped_node8();
                    node8.SetClassNameString("Condition");
                    node8.SetId(8);
                    node5.AddChild(node8);
                    node5.SetHasEvents(node5.HasEvents() | node8.HasEvents());
                }
                {
                    ReferencedBehavior_bt_subtree_stPaintOnStopped_node9 node9 = new ReferencedBehavior_bt_subtree_stPaintOnStopped_node9();
                    node9.SetClassNameString("ReferencedBehavior");
                    node9.SetId(9);
                    node5.AddChild(node9);
                    node5.SetHasEvents(node5.HasEvents() | node9.HasEvents());
                }
                {
                    ReferencedBehavior_bt_subtree_stPaintOnStopped_node0 node0 = new ReferencedBehavior_bt_subtree_stPaintOnStopped_node0();
                    node0.SetClassNameString("ReferencedBehavior");
                    node0.SetId(0);
                    node5.AddChild(node0);
                    node5.SetHasEvents(node5.HasEvents() | node0.HasEvents());
                }
                bt.SetHasEvents(bt.HasEvents() | node5.HasEvents());
            }
            return true;
        }
    }

}
