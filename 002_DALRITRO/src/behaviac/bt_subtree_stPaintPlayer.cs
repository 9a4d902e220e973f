/*
 * Builds the behavior tree "subtree/stPaintPlayer", which has the same shape as stPaintOnStopped
 * but a different branch for failure. An IfElse root tests whether the AIPlayer's bullet
 * percentage is below 0.4. If it is, the tree runs "subtree/stRandomSneak"; otherwise it runs
 * "subtree/stMoveToPlayerAndPaint". The referenced trees are loaded when their nodes are
 * constructed, so their event flags join this tree's.
 */
namespace behaviac
{
    [behaviac.GeneratedTypeMetaInfo()]

    class Condition_bt_subtree_stPaintPlayer_node8 : behaviac.Condition
    {
        public Condition_bt_subtree_stPaintPlayer_node8()
        {
        }

        /// <summary>
        /// Strict comparison: a percentage of 0.39 succeeds and leads to sneaking, while 0.4 fails
        /// and leads to the move-to-player tree.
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
    class ReferencedBehavior_bt_subtree_stPaintPlayer_node9 : behaviac.ReferencedBehavior
    {
        /// <summary>
        /// The tree name comes from the override below without an agent, and the loaded tree is
        /// used only to read its HasEvents; a null load leaves the flag unchanged.
        /// </summary>
        public ReferencedBehavior_bt_subtree_stPaintPlayer_node9()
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
            // The branch taken when bullets are below 40%.
            return "subtree/stRandomSneak";
        }
    }
    [behaviac.GeneratedTypeMetaInfo()]
    class ReferencedBehavior_bt_subtree_stPaintPlayer_node0 : behaviac.ReferencedBehavior
    {
        public ReferencedBehavior_bt_subtree_stPaintPlayer_node0()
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
            // The branch taken at 40% or more, which attacks nearby enemies through the
            // move-to-player tree.
            return "subtree/stMoveToPlayerAndPaint";
        }
    }

    public static class bt_subtree_stPaintPlayer
    {
        public static bool build_behavior_tree(behaviac.BehaviorTree bt)
        {
            bt.SetClassNameString("BehaviorTree");
            bt.SetId(-1);
            bt.SetName("subtree/stPaintPlayer");
            bt.IsFSM = false;
            {
                // The child order is condition, then the success branch, then the failure branch,
                // and IfElse depends on that order.
                behaviac.IfElse node5 = new behaviac.IfElse();
                node5.SetClassNameString("IfElse");
                node5.SetId(5);
                bt.AddChild(node5);
                {
                    Condition_bt_subtree_stPaintPlayer_node8 node8 = new Condition_bt_subtree_stPaintPlayer_node8();
                    node8.SetClassNameString("Condition");
                    node8.SetId(8);
                    node5.AddChild(node8);
                    node5.SetHasEvents(node5.HasEvents() | node8.HasEvents());
                }
                {
                    ReferencedBehavior_bt_subtree_stPaintPlayer_node9 node9 = new ReferencedBehavior_bt_subtree_stPaintPlayer_node9();
                    node9.SetClassNameString("ReferencedBehavior");
                    node9.SetId(9);
                    node5.AddChild(node9);
                    node5.SetHasEvents(node5.HasEvents() | node9.HasEvents());
                }
                {
                    ReferencedBehavior_bt_subtree_stPaintPlayer_node0 node0 = new ReferencedBehavior_bt_subtree_stPaintPlayer_node0();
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
