/*
 * Builds the stRetrieveEnemy subtree, which chooses between engaging a nearby enemy and checking
 * the area. Its IfElse tests an And of two conditions: a random draw against the agent's
 * SearchEnemyChance, and an enemy check within SearchEnemyRange. When both succeed, a Sequence
 * faces the enemy and runs stPaintPlayer; otherwise stCheckArea runs. Both subtrees are loaded
 * when their reference nodes are constructed during the build.
 */
using System;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace behaviac
{
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_subtree_stRetrieveEnemy_node7 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			float method_p0 = self.Random();
			// Read from the agent on each evaluation, so a per-agent value sets how often this
			// branch is tried.
			float searchEnemyChance = (float)AgentMetaVisitor.GetProperty(pAgent, "SearchEnemyChance");
			// Uses <=, unlike the strict < of the main tree's chance tests; with SearchEnemyChance
			// 0.3, a draw of exactly 0.3 passes and 0.31 fails.
			bool bRet = (method_p0 <= searchEnemyChance);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Condition_bt_subtree_stRetrieveEnemy_node1 : Condition
	{
		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			// Same enemy test as node22 in NewNoneStopRunning, sized by the same SearchEnemyRange
			// property.
			int searchEnemyRange = (int)AgentMetaVisitor.GetProperty(pAgent, "SearchEnemyRange");
			bool bRet = (self.IsEnemyAround(searchEnemyRange) == true);
			return (bRet ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE);
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class Action_bt_subtree_stRetrieveEnemy_node3 : Action
	{
		private FaceToType method_p0 = FaceToType.EnemyNearby;
		/// <summary>
		/// Passes 5 to FaceTo, where the main tree's enemy-facing actions pass 100 or
		/// SearchEnemyRange.
		/// </summary>
		private int method_p1 = (int)5;
		public Action_bt_subtree_stRetrieveEnemy_node3()
		{
			// Fixed success, so the Sequence always goes on to stPaintPlayer after facing.
			m_resultOption = (EBTStatus.BT_SUCCESS);
		}

		protected override EBTStatus update_impl(Agent pAgent, EBTStatus childStatus)
		{
			AIPlayer self = (AIPlayer)pAgent;
			self.FaceTo(this.method_p0, this.method_p1);
			EBTStatus action_result = EBTStatus.BT_SUCCESS;
			return action_result;
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class ReferencedBehavior_bt_subtree_stRetrieveEnemy_node4 : ReferencedBehavior
	{
		public ReferencedBehavior_bt_subtree_stRetrieveEnemy_node4()
		{
			// Loads stPaintPlayer at construction and ORs its event flag into this node; an empty
			// path or a null load leaves the flag as it is.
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
			return "subtree/stPaintPlayer";
		}
	}
	[GeneratedTypeMetaInfoAttribute]
	internal class ReferencedBehavior_bt_subtree_stRetrieveEnemy_node5 : ReferencedBehavior
	{
		public ReferencedBehavior_bt_subtree_stRetrieveEnemy_node5()
		{
			// Same construction as node4, loading stCheckArea instead.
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
			return "subtree/stCheckArea";
		}
	}
	public static class bt_subtree_stRetrieveEnemy
	{
		#region Methods

		/// <summary>
		/// Builds the nodes in tree order. After each child is added, it ORs that child's event
		/// flag into its parent, so the flags climb to bt once every branch is done.
		/// </summary>
		public static bool build_behavior_tree(BehaviorTree bt)
		{
			bt.SetClassNameString("BehaviorTree");
			bt.SetId(-1);
			bt.SetName("subtree/stRetrieveEnemy");
			bt.IsFSM = (false);
			//IfElse
			{
				IfElse node0 = new IfElse();
				node0.SetClassNameString("IfElse");
				node0.SetId(0);
				bt.AddChild(node0);
				//And
				{
					And node6 = new And();
					node6.SetClassNameString("And");
					node6.SetId(6);
					// Added first, so the And becomes the IfElse condition; both of its conditions
					// must succeed for the then part to run.
					node0.AddChild(node6);
					//Condition
					{
						Condition_bt_subtree_stRetrieveEnemy_node7 node7 = new Condition_bt_subtree_stRetrieveEnemy_node7();
						node7.SetClassNameString("Condition");
						node7.SetId(7);
						node6.AddChild(node7);
						// The child's flag is read after the child is constructed, which for
						// reference nodes is after the subtree's events were merged in.
						node6.SetHasEvents(node6.HasEvents() | node7.HasEvents());
					}
					//Condition
					{
						Condition_bt_subtree_stRetrieveEnemy_node1 node1 = new Condition_bt_subtree_stRetrieveEnemy_node1();
						node1.SetClassNameString("Condition");
						node1.SetId(1);
						node6.AddChild(node1);
						node6.SetHasEvents(node6.HasEvents() | node1.HasEvents());
					}
					// Placed after both conditions are added, so node6 already holds their
					// combined flag when it is passed up.
					node0.SetHasEvents(node0.HasEvents() | node6.HasEvents());
				}
				//Sequence
				{
					Sequence node2 = new Sequence();
					node2.SetClassNameString("Sequence");
					node2.SetId(2);
					// Second child of node0, the then part.
					node0.AddChild(node2);
					//Action
					{
						Action_bt_subtree_stRetrieveEnemy_node3 node3 = new Action_bt_subtree_stRetrieveEnemy_node3();
						node3.SetClassNameString("Action");
						node3.SetId(3);
						node2.AddChild(node3);
						node2.SetHasEvents(node2.HasEvents() | node3.HasEvents());
					}
					//ReferencedBehavior
					{
						ReferencedBehavior_bt_subtree_stRetrieveEnemy_node4 node4 = new ReferencedBehavior_bt_subtree_stRetrieveEnemy_node4();
						node4.SetClassNameString("ReferencedBehavior");
						node4.SetId(4);
						node2.AddChild(node4);
						node2.SetHasEvents(node2.HasEvents() | node4.HasEvents());
					}
					node0.SetHasEvents(node0.HasEvents() | node2.HasEvents());
				}
				//ReferencedBehavior
				{
					ReferencedBehavior_bt_subtree_stRetrieveEnemy_node5 node5 = new ReferencedBehavior_bt_subtree_stRetrieveEnemy_node5();
					node5.SetClassNameString("ReferencedBehavior");
					node5.SetId(5);
					// Third child, the else part, run when either condition fails.
					node0.AddChild(node5);
					node0.SetHasEvents(node0.HasEvents() | node5.HasEvents());
				}
				// Last step: the root takes node0's combined flag.
				bt.SetHasEvents(bt.HasEvents() | node0.HasEvents());
			}

			return true;
		}
		#endregion
	}
}
