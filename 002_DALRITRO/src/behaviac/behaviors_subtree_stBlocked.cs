/*
 * Builds the behaviour tree "subtree/stBlocked", a sequence of three steps. First it calls FaceTo
 * with NotBlocked and 5, then it resets the AI player, then it waits 10 frames. Each node class
 * fixes its arguments in its constructor, and build_behavior_tree wires the nodes under the root
 * with their ids. The builder also passes each child's event flag up to its parent and to the
 * tree.
 */
using System;
using behaviac;
using DALRITRO.Basic.FixNum;

namespace behaviac
{
	[GeneratedTypeMetaInfoAttribute()]
	internal class Action_bt_subtree_stBlocked_node12 : Action
	{
		private global::FaceToType method_p0;
		private int method_p1;
		public Action_bt_subtree_stBlocked_node12()
		{
			m_resultOption = EBTStatus.BT_SUCCESS;
			method_p0 = global::FaceToType.NotBlocked;
			// Arguments are fixed when the node is created and passed unchanged on every update.
			method_p1 = (int)5;
		}
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			((global::AIPlayer)(pAgent)).FaceTo(method_p0, method_p1);
			// Returns success regardless of FaceTo, so the sequence always goes on to Reset.
			return EBTStatus.BT_SUCCESS;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class Action_bt_subtree_stBlocked_node2 : Action
	{
		public Action_bt_subtree_stBlocked_node2()
		{
			m_resultOption = EBTStatus.BT_SUCCESS;
		}
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			((global::AIPlayer)(pAgent)).Reset();
			return EBTStatus.BT_SUCCESS;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class WaitFrames_bt_subtree_stBlocked_node1 : WaitFrames
	{
		public WaitFrames_bt_subtree_stBlocked_node1()
		{
		}
		protected override int GetFrames(Agent pAgent)
		{
			// Constant wait of 10 frames before the sequence completes.
			return (int)10;
		}
	}

	public static class bt_subtree_stBlocked
	{
	    public static bool build_behavior_tree(BehaviorTree bt)
	    {
	        bt.SetClassNameString("BehaviorTree");
	        bt.SetId(-1);
	        bt.SetName("subtree/stBlocked");
	        bt.IsFSM = (bool)(false);

	        // The sequence runs its children in the order added (12, 2, 1), not by id.
	        Sequence node0 = new Sequence();
	        node0.SetClassNameString("Sequence");
	        node0.SetId(0);
	        bt.AddChild(node0);

	            Action_bt_subtree_stBlocked_node12 node12 = new Action_bt_subtree_stBlocked_node12();
	            node12.SetClassNameString("Action");
	            node12.SetId(12);
	            node0.AddChild(node12);
	            // OR-ing means the parent reports events if any child has them.
	            node0.SetHasEvents(node0.HasEvents() | node12.HasEvents());
	            Action_bt_subtree_stBlocked_node2 node2 = new Action_bt_subtree_stBlocked_node2();
	            node2.SetClassNameString("Action");
	            node2.SetId(2);
	            node0.AddChild(node2);
	            node0.SetHasEvents(node0.HasEvents() | node2.HasEvents());
	            WaitFrames_bt_subtree_stBlocked_node1 node1 = new WaitFrames_bt_subtree_stBlocked_node1();
	            node1.SetClassNameString("WaitFrames");
	            node1.SetId(1);
	            node0.AddChild(node1);
	            node0.SetHasEvents(node0.HasEvents() | node1.HasEvents());

	        bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());

	        return true;
	    }
	}
}
