/*
 * Builds the behaviour tree "subtree/stDead", a sequence that resets the AI player and then waits
 * 30 frames. The reset node always reports success, so the wait always runs.
 */
using System;
using behaviac;
using DALRITRO.Basic.FixNum;

namespace behaviac
{
	[GeneratedTypeMetaInfoAttribute()]
	internal class Action_bt_subtree_stDead_node0 : Action
	{
		public Action_bt_subtree_stDead_node0()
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
	internal class WaitFrames_bt_subtree_stDead_node18 : WaitFrames
	{
		public WaitFrames_bt_subtree_stDead_node18()
		{
		}
		protected override int GetFrames(Agent pAgent)
		{
			// Constant wait of 30 frames.
			return (int)30;
		}
	}

	public static class bt_subtree_stDead
	{
	    public static bool build_behavior_tree(BehaviorTree bt)
	    {
	        bt.SetClassNameString("BehaviorTree");
	        bt.SetId(-1);
	        bt.SetName("subtree/stDead");
	        bt.IsFSM = (bool)(false);

	        // The root sequence has id 16, and its children run in add order: reset first, then
	        // the wait.
	        Sequence node16 = new Sequence();
	        node16.SetClassNameString("Sequence");
	        node16.SetId(16);
	        bt.AddChild(node16);

	            Action_bt_subtree_stDead_node0 node0 = new Action_bt_subtree_stDead_node0();
	            node0.SetClassNameString("Action");
	            node0.SetId(0);
	            node16.AddChild(node0);
	            node16.SetHasEvents(node16.HasEvents() | node0.HasEvents());
	            WaitFrames_bt_subtree_stDead_node18 node18 = new WaitFrames_bt_subtree_stDead_node18();
	            node18.SetClassNameString("WaitFrames");
	            node18.SetId(18);
	            node16.AddChild(node18);
	            node16.SetHasEvents(node16.HasEvents() | node18.HasEvents());

	        // The tree reports events if either child has them.
	        bt.SetHasEvents(bt.HasEvents() | node16.HasEvents());

	        return true;
	    }
	}
}
