/*
 * Defines the node classes of the NewNoneStopRunning behavior tree and the builder that assembles
 * them into one looping tree for an AIPlayer agent. Each leaf class casts the agent to AIPlayer
 * and wraps one call on it. Conditions turn a bool or a random draw into BT_SUCCESS or BT_FAILURE.
 * Actions call FaceTo, Reset or a locate method, wait nodes return a frame count, and reference
 * nodes name a subtree to run. build_behavior_tree wires them through Add, where the order of the
 * calls fixes each IfElse's parts and each Sequence's run order. RandomFaceJump is the one agent
 * variable written here, set and then read inside the same Sequence.
 */
using System;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace behaviac
{
	/// <summary>
	/// Random-length wait that opens the pause branch, ahead of Reset and the fixed 10-frame wait.
	/// </summary>
	[GeneratedTypeMetaInfoAttribute]
	internal class WaitFrames_bt_NewNoneStopRunning_node33 : WaitFrames
	{
		/// <summary>
		/// Lower and upper bounds passed to RandomRangeInt; whether 20 itself can be drawn depends
		/// on that method.
		/// </summary>
		private int Frames_p0 = (int)5;
		private int Frames_p1 = (int)20;
		public WaitFrames_bt_NewNoneStopRunning_node33()
		{
		}

		protected override int GetFrames(Agent pAgent)
		{
			// Every node here assumes an AIPlayer agent; an agent of another type makes this cast
			// throw InvalidCastException.
			AIPlayer self = (AIPlayer)pAgent;
			int action_result = self.RandomRangeInt(this.Frames_p0, this.Frames_p1);
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node36 : Action
	{
		private FaceToType method_p0 = FaceToType.EnemyNearby;
		private int method_p1 = (int)100;
		public Action_bt_NewNoneStopRunning_node36()
		{
			// Combined with an update that always returns BT_SUCCESS, this node finishes in one
			// tick, so its Sequence moves straight on to the next child.
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Faces an enemy with 100 as the second argument; stRetrieveEnemy makes the same call
			// with 5.
			self.FaceTo(this.method_p0, this.method_p1);
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	/// <summary>
	/// Root of the tree, restarting its single child each time that child ends.
	/// </summary>
	[GeneratedTypeMetaInfoAttribute]
	internal class DecoratorLoop_bt_NewNoneStopRunning_node10 : DecoratorLoop
	{
		public DecoratorLoop_bt_NewNoneStopRunning_node10()
		{
			// With this set, the loop acts only when its child finishes, so a child returning
			// running keeps the same pass alive across frames instead of being restarted.
			this.m_bDecorateWhenChildEnds = true;
			// False keeps the loop from starting further passes in the same frame once a pass
			// ends.
			this.m_bDoneWithinFrame = false;
		}

		protected override int GetCount(Agent pAgent)
		{
			// A count of -1 sets no limit on passes, so the tree never finishes on its own.
			return -1;
		}
	}
	/// <summary>
	/// Checked first on every pass, so a dead agent never reaches the stop, block or movement tests
	/// below it.
	/// </summary>
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node2 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			bool bRet = (self.IsDead() == true);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node0 : Action
	{
		public Action_bt_NewNoneStopRunning_node0()
		{
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Runs after the 5-frame wait of node18 and before stDead, following the order of
			// Sequence node16.
			self.Reset();
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class WaitFrames_bt_NewNoneStopRunning_node18 : WaitFrames
	{
		public WaitFrames_bt_NewNoneStopRunning_node18()
		{
		}

		protected override int GetFrames(Agent pAgent)
		{
			// Fixed five-frame delay before Reset and stDead.
			return (int)5;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class WaitFrames_bt_NewNoneStopRunning_node4 : WaitFrames
	{
		public WaitFrames_bt_NewNoneStopRunning_node4()
		{
		}

		protected override int GetFrames(Agent pAgent)
		{
			// One frame of idling for the else part of the stop test; the loop re-checks the agent
			// on the next pass.
			return (int)1;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node6 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Gates every new decision; on failure the pass ends in the one-frame wait node4.
			bool bRet = (self.IsStoped() == true);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node26 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Being blocked ahead takes priority over every random choice, sending the pass to the
			// RandomFaceJump sequence and stBlocked.
			bool bRet = (self.IsForwardBlocked() == true);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node39 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			float method_p0 = self.Random();
			float method_p1 = 0.2F;
			// Strict less-than, so a draw of exactly 0.2 fails. If Random yields uniform values in
			// [0,1), about 20% of the passes past node9 take the bot's own plan and the rest go to
			// stRetrieveEnemy; overall 0.98 × 0.2 ≈ 0.196 of unblocked stopped passes.
			bool bRet = (method_p0 < method_p1);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Assignment_bt_NewNoneStopRunning_node24 : Assignment
	{
		private int opr_p0 = (int)0;
		private int opr_p1 = (int)3;
		public Assignment_bt_NewNoneStopRunning_node24()
		{
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			var status = EBTStatus.BT_SUCCESS;
			// Draws the face-jump value from bounds 0 and 3; the assignment always reports
			// success, so Sequence node25 continues to node27.
			int rightvalue = self.RandomRangeInt(this.opr_p0, this.opr_p1);
			// Written under the same name that node27 reads back through GetProperty.
			pAgent.SetVariable<int>("RandomFaceJump", 2987500990u, rightvalue);
			return status;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node27 : Action
	{
		private FaceToType method_p0 = FaceToType.NotBlocked;
		public Action_bt_NewNoneStopRunning_node27()
		{
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Reads RandomFaceJump on each call, so it depends on node24 having run just before it
			// in Sequence node25; run first, it would use the value left from an earlier blocked
			// pass.
			self.FaceTo(this.method_p0, (int)AgentMetaVisitor.GetProperty(pAgent, "RandomFaceJump"));
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node30 : Action
	{
		private FaceToType method_p0 = FaceToType.EnemyNearby;
		private int method_p1 = (int)100;
		public Action_bt_NewNoneStopRunning_node30()
		{
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Faces the enemy before node49 starts its fire-and-paint move in Sequence node31.
			self.FaceTo(this.method_p0, this.method_p1);
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node9 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			float method_p0 = self.Random();
			float method_p1 = 0.98F;
			// A draw below 0.98 keeps normal play; for example, 0.985 fails and the pass takes the
			// pause branch, Sequence node19.
			bool bRet = (method_p0 < method_p1);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node22 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// SearchEnemyRange is read from the agent on every evaluation, so a change takes
			// effect on the next pass; node13 and node34 read the same property.
			int searchEnemyRange = (int)AgentMetaVisitor.GetProperty(pAgent, "SearchEnemyRange");
			bool bRet = (self.IsEnemyAround(searchEnemyRange) == true);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node13 : Action
	{
		private FaceToType method_p0 = FaceToType.EnemyNearby;
		public Action_bt_NewNoneStopRunning_node13()
		{
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Unlike node30, node36 and node37, which pass 100, this face call passes the agent's
			// SearchEnemyRange.
			self.FaceTo(this.method_p0, (int)AgentMetaVisitor.GetProperty(pAgent, "SearchEnemyRange"));
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node20 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			float method_p0 = self.CheckBulletPercent();
			float method_p1 = 0.4F;
			// Ammo check. For example, 0.35 succeeds and node28 sneaks toward own or empty tiles,
			// while 0.4 or more fails and node34 chases the enemy while firing.
			bool bRet = (method_p0 < method_p1);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node28 : Action
	{
		private int method_p0 = (int)1;
		private int method_p1 = (int)3;
		private PlayerAction method_p2 = PlayerAction.Sneak;
		private TargetFaction method_p3 = TargetFaction.MySideAndEmptySide;
		public Action_bt_NewNoneStopRunning_node28()
		{
			// BT_INVALID goes with an update that returns the status of
			// LocateToFactionTileWithAction itself; if that call reports running, this node and
			// its pass stay running until it reports otherwise.
			m_resultOption = (EBTStatus.BT_INVALID);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Arguments 1 and 3 with MySideAndEmptySide; node43 repeats this exact call for the
			// low-ammo case when no enemy is around.
			var status = self.LocateToFactionTileWithAction(this.method_p0, this.method_p1, this.method_p2, this.method_p3);
			return status;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node34 : Action
	{
		private int method_p0 = (int)1;
		private PlayerAction method_p2 = PlayerAction.Fire;
		private TargetType method_p3 = TargetType.EnemyNearBy;
		public Action_bt_NewNoneStopRunning_node34()
		{
			m_resultOption = (EBTStatus.BT_INVALID);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// The only locate call aimed at a target type rather than a faction; its second
			// argument comes from SearchEnemyRange.
			var status = self.LocateToTargetTileWithAction(this.method_p0, (int)AgentMetaVisitor.GetProperty(pAgent, "SearchEnemyRange"), this.method_p2, this.method_p3);
			return status;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node15 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Standing on own faction ground sends the bot to sneak toward OtherSideAndEmptySide
			// tiles through node17; otherwise the ammo test node35 decides.
			bool bRet = (self.IsStandOnMyFaction() == true);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node17 : Action
	{
		private int method_p0 = (int)1;
		private int method_p1 = (int)10;
		private PlayerAction method_p2 = PlayerAction.Sneak;
		private TargetFaction method_p3 = TargetFaction.OtherSideAndEmptySide;
		public Action_bt_NewNoneStopRunning_node17()
		{
			m_resultOption = (EBTStatus.BT_INVALID);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Second argument 10 here, against the 3 used by node28 and node43.
			var status = self.LocateToFactionTileWithAction(this.method_p0, this.method_p1, this.method_p2, this.method_p3);
			return status;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_NewNoneStopRunning_node35 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			float method_p0 = self.CheckBulletPercent();
			float method_p1 = 0.4F;
			// Same 0.4 threshold as node20, but kept in a separate node, so changing one leaves
			// the other as it is.
			bool bRet = (method_p0 < method_p1);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node43 : Action
	{
		private int method_p0 = (int)1;
		private int method_p1 = (int)3;
		private PlayerAction method_p2 = PlayerAction.Sneak;
		private TargetFaction method_p3 = TargetFaction.MySideAndEmptySide;
		public Action_bt_NewNoneStopRunning_node43()
		{
			m_resultOption = (EBTStatus.BT_INVALID);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			var status = self.LocateToFactionTileWithAction(this.method_p0, this.method_p1, this.method_p2, this.method_p3);
			return status;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node49 : Action
	{
		private PlayerAction method_p2 = PlayerAction.Fire;
		private TargetFaction method_p3 = TargetFaction.All;
		public Action_bt_NewNoneStopRunning_node49()
		{
			m_resultOption = (EBTStatus.BT_INVALID);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Both leading arguments come from the agent properties MinPaintStep and
			// SearchEnemyRange, with TargetFaction.All in place of a side filter.
			var status = self.LocateToFactionTileWithAction((int)AgentMetaVisitor.GetProperty(pAgent, "MinPaintStep"), (int)AgentMetaVisitor.GetProperty(pAgent, "SearchEnemyRange"), this.method_p2, this.method_p3);
			return status;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node37 : Action
	{
		private FaceToType method_p0 = FaceToType.EnemyNearby;
		private int method_p1 = (int)100;
		public Action_bt_NewNoneStopRunning_node37()
		{
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Faces the enemy before node17 starts its sneak in Sequence node29.
			self.FaceTo(this.method_p0, this.method_p1);
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_NewNoneStopRunning_node51 : Action
	{
		public Action_bt_NewNoneStopRunning_node51()
		{
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Sits between the random wait node33 and the fixed 10-frame wait node52 in the pause
			// sequence.
			self.Reset();
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class WaitFrames_bt_NewNoneStopRunning_node52 : WaitFrames
	{
		public WaitFrames_bt_NewNoneStopRunning_node52()
		{
		}

		protected override int GetFrames(Agent pAgent)
		{
			return (int)10;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class ReferencedBehavior_bt_NewNoneStopRunning_node53 : ReferencedBehavior
	{
		/// <summary>
		/// Resolves the path at construction, passing null since the override ignores the agent. It
		/// then loads that subtree through the shared Workspace and ORs the subtree's event flag
		/// into this node. An empty path or a load returning null leaves the flag unchanged.
		/// </summary>
		public ReferencedBehavior_bt_NewNoneStopRunning_node53()
		{
			string referencedBTFilename = GetReferencedTree(null);

			if (!string.IsNullOrEmpty(referencedBTFilename))
			{
				BehaviorTree referencedTree = Workspace.Instance.LoadBehaviorTree(referencedBTFilename);

				if (referencedTree != null)
				{
					this.m_bHasEvents |= referencedTree.HasEvents();
				}
			}
		}

		public override string GetReferencedTree(Agent pAgent)
		{
			// A fixed path, the same for every agent: the subtree run after death.
			return "subtree/stDead";
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class ReferencedBehavior_bt_NewNoneStopRunning_node54 : ReferencedBehavior
	{
		/// <summary>
		/// Same construction as node53; loads stBlocked while the tree is being built.
		/// </summary>
		public ReferencedBehavior_bt_NewNoneStopRunning_node54()
		{
			string referencedBTFilename = GetReferencedTree(null);

			if (!string.IsNullOrEmpty(referencedBTFilename))
			{
				BehaviorTree referencedTree = Workspace.Instance.LoadBehaviorTree(referencedBTFilename);

				if (referencedTree != null)
				{
					this.m_bHasEvents |= referencedTree.HasEvents();
				}
			}
		}

		public override string GetReferencedTree(Agent pAgent)
		{
			return "subtree/stBlocked";
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class ReferencedBehavior_bt_NewNoneStopRunning_node55 : ReferencedBehavior
	{
		/// <summary>
		/// Same construction as node53; loads stRetrieveEnemy while the tree is being built.
		/// </summary>
		public ReferencedBehavior_bt_NewNoneStopRunning_node55()
		{
			string referencedBTFilename = GetReferencedTree(null);

			if (!string.IsNullOrEmpty(referencedBTFilename))
			{
				BehaviorTree referencedTree = Workspace.Instance.LoadBehaviorTree(referencedBTFilename);

				if (referencedTree != null)
				{
					this.m_bHasEvents |= referencedTree.HasEvents();
				}
			}
		}

		public override string GetReferencedTree(Agent pAgent)
		{
			return "subtree/stRetrieveEnemy";
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class ReferencedBehavior_bt_NewNoneStopRunning_node56 : ReferencedBehavior
	{
		/// <summary>
		/// Same construction as node53; loads stRandomMovePaint while the tree is being built.
		/// </summary>
		public ReferencedBehavior_bt_NewNoneStopRunning_node56()
		{
			string referencedBTFilename = GetReferencedTree(null);

			if (!string.IsNullOrEmpty(referencedBTFilename))
			{
				BehaviorTree referencedTree = Workspace.Instance.LoadBehaviorTree(referencedBTFilename);

				if (referencedTree != null)
				{
					this.m_bHasEvents |= referencedTree.HasEvents();
				}
			}
		}

		public override string GetReferencedTree(Agent pAgent)
		{
			return "subtree/stRandomMovePaint";
		}
	}
	public static class bt_NewNoneStopRunning
	{
		/// <summary>
		/// The robots' main tree. It loops forever, one pass a frame; a pass that starts a move
		/// stays running until the move ends, and the loop then starts the next pass.
		///
		/// Loop
		///   IfElse IsDead: wait 5, Reset, stDead
		///   else IfElse IsStoped (no move of its own left running)
		///     IfElse IsForwardBlocked: pick RandomFaceJump, face a free tile, stBlocked
		///     else IfElse Random &lt; 0.98
		///       IfElse Random &lt; 0.2: the bot's own plan, sized by its SearchEnemyRange
		///         IfElse IsEnemyAround: face it, then low ammo ? sneak to own ground : chase firing
		///         else IfElse IsStandOnMyFaction: face the enemy, sneak to other ground
		///         else low ammo ? sneak to own ground : face the enemy, paint any ground
		///       else stRetrieveEnemy (enemy by SearchEnemyChance, else check the area)
		///     else (1 in 50) pause, Reset, wait 10, face the enemy, stRandomMovePaint
		///   else wait a frame
		///
		/// Ids 1-31 left free by the node classes go to the composites, 53-56 to the references.
		/// No node here handles events, so no event flags are passed up.
		/// </summary>
		public static bool build_behavior_tree(BehaviorTree bt)
		{
			bt.SetClassNameString("BehaviorTree");
			// The root takes -1, leaving non-negative ids to the nodes.
			bt.SetId(-1);
			bt.SetName("NewNoneStopRunning");
			bt.IsFSM = (false);

			// The loop is the tree's only direct child; the indentation below follows the tree's
			// depth.
			var node10 = Add(bt, new DecoratorLoop_bt_NewNoneStopRunning_node10(), "DecoratorLoop", 10);
			var node1 = Add(node10, new IfElse(), "IfElse", 1);
				Add(node1, new Condition_bt_NewNoneStopRunning_node2(), "Condition", 2);
				var node16 = Add(node1, new Sequence(), "Sequence", 16);
					Add(node16, new WaitFrames_bt_NewNoneStopRunning_node18(), "WaitFrames", 18);
					Add(node16, new Action_bt_NewNoneStopRunning_node0(), "Action", 0);
					Add(node16, new ReferencedBehavior_bt_NewNoneStopRunning_node53(), "ReferencedBehavior", 53);
				// Else part of the death test, reached only while the agent is alive.
				var node3 = Add(node1, new IfElse(), "IfElse", 3);
					Add(node3, new Condition_bt_NewNoneStopRunning_node6(), "Condition", 6);
					var node5 = Add(node3, new IfElse(), "IfElse", 5);
						Add(node5, new Condition_bt_NewNoneStopRunning_node26(), "Condition", 26);
						// Blocked sequence: the assignment, the face call and stBlocked must stay
						// in this order.
						var node25 = Add(node5, new Sequence(), "Sequence", 25);
							Add(node25, new Assignment_bt_NewNoneStopRunning_node24(), "Assignment", 24);
							Add(node25, new Action_bt_NewNoneStopRunning_node27(), "Action", 27);
							Add(node25, new ReferencedBehavior_bt_NewNoneStopRunning_node54(), "ReferencedBehavior", 54);
						var node7 = Add(node5, new IfElse(), "IfElse", 7);
							Add(node7, new Condition_bt_NewNoneStopRunning_node9(), "Condition", 9);
							// Reached with a draw below 0.98; node39 chooses between the bot's own
							// plan and stRetrieveEnemy.
							var node8 = Add(node7, new IfElse(), "IfElse", 8);
								Add(node8, new Condition_bt_NewNoneStopRunning_node39(), "Condition", 39);
								var node11 = Add(node8, new IfElse(), "IfElse", 11);
									Add(node11, new Condition_bt_NewNoneStopRunning_node22(), "Condition", 22);
									// Enemy around: face first, then the ammo test chooses between
									// retreat and chase.
									var node21 = Add(node11, new Sequence(), "Sequence", 21);
										Add(node21, new Action_bt_NewNoneStopRunning_node13(), "Action", 13);
										var node23 = Add(node21, new IfElse(), "IfElse", 23);
											Add(node23, new Condition_bt_NewNoneStopRunning_node20(), "Condition", 20);
											Add(node23, new Action_bt_NewNoneStopRunning_node28(), "Action", 28);
											Add(node23, new Action_bt_NewNoneStopRunning_node34(), "Action", 34);
									var node12 = Add(node11, new IfElse(), "IfElse", 12);
										Add(node12, new Condition_bt_NewNoneStopRunning_node15(), "Condition", 15);
										var node29 = Add(node12, new Sequence(), "Sequence", 29);
											Add(node29, new Action_bt_NewNoneStopRunning_node37(), "Action", 37);
											Add(node29, new Action_bt_NewNoneStopRunning_node17(), "Action", 17);
										var node14 = Add(node12, new IfElse(), "IfElse", 14);
											Add(node14, new Condition_bt_NewNoneStopRunning_node35(), "Condition", 35);
											Add(node14, new Action_bt_NewNoneStopRunning_node43(), "Action", 43);
											var node31 = Add(node14, new Sequence(), "Sequence", 31);
												Add(node31, new Action_bt_NewNoneStopRunning_node30(), "Action", 30);
												Add(node31, new Action_bt_NewNoneStopRunning_node49(), "Action", 49);
								Add(node8, new ReferencedBehavior_bt_NewNoneStopRunning_node55(), "ReferencedBehavior", 55);
							// Pause branch of five children, each needing success before the next
							// starts; the two waits keep the Sequence running across frames.
							var node19 = Add(node7, new Sequence(), "Sequence", 19);
								Add(node19, new WaitFrames_bt_NewNoneStopRunning_node33(), "WaitFrames", 33);
								Add(node19, new Action_bt_NewNoneStopRunning_node51(), "Action", 51);
								Add(node19, new WaitFrames_bt_NewNoneStopRunning_node52(), "WaitFrames", 52);
								Add(node19, new Action_bt_NewNoneStopRunning_node36(), "Action", 36);
								Add(node19, new ReferencedBehavior_bt_NewNoneStopRunning_node56(), "ReferencedBehavior", 56);
					// Third child of node3, making it the else part of the stop test.
					Add(node3, new WaitFrames_bt_NewNoneStopRunning_node4(), "WaitFrames", 4);

			// Returns true however the subtree loads in the reference nodes turned out.
			return true;
		}

		/// <summary>
		/// Names the node and adds it as the parent's next child; child order gives an IfElse its
		/// condition, then and else parts.
		/// </summary>
		private static T Add<T>(BehaviorNode parent, T node, string className, int id) where T : BehaviorNode
		{
			node.SetClassNameString(className);
			node.SetId(id);
			parent.AddChild(node);
			// Returns the node typed as T, so composites can be kept in a variable and used as
			// parents in later Add calls.
			return node;
		}
	}
}
