/*
 * Builds the behaviour tree "subtree/stCheckArea" with an IfElse root whose children are a
 * condition, a then-branch and an else-branch. The condition succeeds when the AI player stands on
 * its own faction's tile. In that case the player locates a faction tile with Sneak, using
 * arguments 1 and 10 and target OtherSideAndEmptySide, and that call's status becomes the node's
 * status. Otherwise the referenced subtree "subtree/stPaintOnStopped" runs. Event flags from each
 * child are passed up to the root and the tree.
 */
using System;
using behaviac;
using DALRITRO.Basic.FixNum;

namespace behaviac
{
	[GeneratedTypeMetaInfoAttribute()]
	internal class Condition_bt_subtree_stCheckArea_node2 : Condition
	{
		public Condition_bt_subtree_stCheckArea_node2()
		{
		}
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			// The result is compared with true; false gives BT_FAILURE and selects the
			// else-branch.
			bool opl_p0 = ((global::AIPlayer)(pAgent)).IsStandOnMyFaction();
			bool opl_p1 = (bool)true;
			bool bIsValid = opl_p0 == opl_p1;
			if (!bIsValid)
			{
				return EBTStatus.BT_FAILURE;
			}
			return EBTStatus.BT_SUCCESS;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class Action_bt_subtree_stCheckArea_node4 : Action
	{
		private int method_p0;
		private int method_p1;
		private global::PlayerAction method_p2;
		private global::TargetFaction method_p3;
		public Action_bt_subtree_stCheckArea_node4()
		{
			// Arguments are fixed here. update_impl returns the method's status unchanged.
			m_resultOption = EBTStatus.BT_INVALID;
			method_p0 = (int)1;
			method_p1 = (int)10;
			method_p2 = global::PlayerAction.Sneak;
			method_p3 = global::TargetFaction.OtherSideAndEmptySide;
		}
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			EBTStatus result = ((global::AIPlayer)(pAgent)).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);
			return result;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class ReferencedBehavior_bt_subtree_stCheckArea_node14 : ReferencedBehavior
	{
		public ReferencedBehavior_bt_subtree_stCheckArea_node14()
		{
			// The agent is ignored, so null is passed. The referenced tree is loaded once at
			// construction only to merge its event flag. An empty path or a failed load leaves the
			// flag unchanged.
			string btPath = GetReferencedTree(null);
			if (!string.IsNullOrEmpty(btPath))
			{
				BehaviorTree bt = Workspace.Instance.LoadBehaviorTree(btPath);
				if (bt != null)
				{
					m_bHasEvents |= bt.HasEvents();
				}
			}
		}
		public override string GetReferencedTree(Agent pAgent)
		{
			return "subtree/stPaintOnStopped";
		}
	}

	public static class bt_subtree_stCheckArea
	{
	    public static bool build_behavior_tree(BehaviorTree bt)
	    {
	        bt.SetClassNameString("BehaviorTree");
	        bt.SetId(-1);
	        bt.SetName("subtree/stCheckArea");
	        bt.IsFSM = (bool)(false);

	        // IfElse uses its children by position, so the add order of condition, action and
	        // referenced tree must be kept.
	        IfElse node0 = new IfElse();
	        node0.SetClassNameString("IfElse");
	        node0.SetId(0);
	        bt.AddChild(node0);

	            Condition_bt_subtree_stCheckArea_node2 node2 = new Condition_bt_subtree_stCheckArea_node2();
	            node2.SetClassNameString("Condition");
	            node2.SetId(2);
	            node0.AddChild(node2);
	            node0.SetHasEvents(node0.HasEvents() | node2.HasEvents());
	            Action_bt_subtree_stCheckArea_node4 node4 = new Action_bt_subtree_stCheckArea_node4();
	            node4.SetClassNameString("Action");
	            node4.SetId(4);
	            node0.AddChild(node4);
	            node0.SetHasEvents(node0.HasEvents() | node4.HasEvents());
	            ReferencedBehavior_bt_subtree_stCheckArea_node14 node14 = new ReferencedBehavior_bt_subtree_stCheckArea_node14();
	            node14.SetClassNameString("ReferencedBehavior");
	            node14.SetId(14);
	            node0.AddChild(node14);
	            // Merges the referenced tree's flag, gathered in its constructor, into the root.
	            node0.SetHasEvents(node0.HasEvents() | node14.HasEvents());

	        bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());

	        return true;
	    }
	}
}
