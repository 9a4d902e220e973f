/*
 * Node classes for the behaviour tree "subtree/stMoveForwardAndPaint". There is a probability
 * selector that draws through the AI player's Random method, three weight decorators with constant
 * weights of 1, 3 and 9, and two actions. Each action calls LocateToFactionTileWithAction with
 * Fire and All, one with 6 and 9 and the other with 3 and 6. All arguments and weights are fixed
 * in constructors, and each action returns the method's status unchanged.
 */
using System;
using behaviac;
using DALRITRO.Basic.FixNum;

namespace behaviac
{
	[GeneratedTypeMetaInfoAttribute()]
	internal class SelectorProbability_bt_subtree_stMoveForwardAndPaint_node0 : SelectorProbability
	{
		public SelectorProbability_bt_subtree_stMoveForwardAndPaint_node0()
		{
			// The method string is parsed once, at construction.
			Initialize("Self.AIPlayer::Random()");
		}
		public void Initialize(string method)
		{
			base.m_method = AgentMeta.ParseMethod(method);
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node1 : DecoratorWeight
	{
		public DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node1()
		{
			m_bDecorateWhenChildEnds = (bool)(false);
		}
		/// <summary>
		/// Constant weight. Under a probability selector a larger weight makes its child
		/// proportionally more likely to be picked.
		/// </summary>
		protected override int GetWeight(Agent pAgent)
		{
			return (int)1;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class Action_bt_subtree_stMoveForwardAndPaint_node5 : Action
	{
		private int method_p0;
		private int method_p1;
		private global::PlayerAction method_p2;
		private global::TargetFaction method_p3;
		public Action_bt_subtree_stMoveForwardAndPaint_node5()
		{
			m_resultOption = EBTStatus.BT_INVALID;
			// Differs from node4 only in the two leading integers, 6 and 9 here against 3 and 6.
			method_p0 = (int)6;
			method_p1 = (int)9;
			method_p2 = global::PlayerAction.Fire;
			method_p3 = global::TargetFaction.All;
		}
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			EBTStatus result = ((global::AIPlayer)(pAgent)).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);
			return result;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node2 : DecoratorWeight
	{
		public DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node2()
		{
			m_bDecorateWhenChildEnds = (bool)(false);
		}
		protected override int GetWeight(Agent pAgent)
		{
			// Weight 3, three times the weight of node1.
			return (int)3;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class Action_bt_subtree_stMoveForwardAndPaint_node4 : Action
	{
		private int method_p0;
		private int method_p1;
		private global::PlayerAction method_p2;
		private global::TargetFaction method_p3;
		public Action_bt_subtree_stMoveForwardAndPaint_node4()
		{
			m_resultOption = EBTStatus.BT_INVALID;
			method_p0 = (int)3;
			method_p1 = (int)6;
			method_p2 = global::PlayerAction.Fire;
			method_p3 = global::TargetFaction.All;
		}
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			EBTStatus result = ((global::AIPlayer)(pAgent)).LocateToFactionTileWithAction(method_p0, method_p1, method_p2, method_p3);
			return result;
		}
	}

	[GeneratedTypeMetaInfoAttribute()]
	internal class DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node3 : DecoratorWeight
	{
		public DecoratorWeight_bt_subtree_stMoveForwardAndPaint_node3()
		{
			m_bDecorateWhenChildEnds = (bool)(false);
		}
		protected override int GetWeight(Agent pAgent)
		{
			// Weight 9, the largest of the three decorators.
			return (int)9;
		}
	}
}
