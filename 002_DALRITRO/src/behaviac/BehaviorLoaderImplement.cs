/*
 * Generated bindings that let behaviac behavior trees reach into game code by numeric id rather
 * than by reflection. Load fills AgentMeta._AgentMetas_ with two metadata tables, one for the base
 * behaviac.Agent and one for AIPlayer, each mapping ids to property accessors and method wrappers.
 * It then registers the agent and enum type names, comparers for the enums, and the AIPlayer
 * instance name. The nested Vector* classes wrap the static list helpers on behaviac.Agent; they
 * parse their argument strings once in Load and resolve the arguments against the running agent on
 * every Run. UnLoad removes the type and instance-name registrations made at the end of Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace behaviac
{
	/// <summary>
	/// Concrete BehaviorLoader whose Load and UnLoad register and unregister every binding the
	/// behavior trees of this project use.
	/// </summary>
	public class BehaviorLoaderImplement : BehaviorLoader
	{
		public BehaviorLoaderImplement()
		{
		}
		
		/// <summary>
		/// Builds both metadata tables in sequence, reusing one local variable; each table stays
		/// reachable afterwards only through the _AgentMetas_ entry written right after it is
		/// created.
		/// </summary>
		public override bool Load()
		{
			// Global signature for the whole set of bindings, set before any table is built.
			AgentMeta.TotalSignature = 3092687569u;
			// Table for behaviac.Agent. The constructor argument is that table's own signature,
			// and the dictionary key on the next line is a separate number.
			AgentMeta meta = new AgentMeta(24743406u);

			AgentMeta._AgentMetas_[2436498804u] = meta;
			// Static wrapper: the lambda takes no agent, so LogMessage runs the same way whichever
			// agent owns the call.
			meta.RegisterMethod(1045109914u, (IMethod)new CAgentStaticMethodVoid<System.String>((CAgentStaticMethodVoid<System.String>.FunctionPointer)((System.String param0) => {
				behaviac.Agent.LogMessage(param0);
			}
			)));
			// The five list helpers have no fixed argument types, so they use the hand-written
			// wrapper classes below instead of the generic delegate wrappers.
			meta.RegisterMethod(2521019022u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorAdd());
			meta.RegisterMethod(2306090221u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorClear());
			meta.RegisterMethod(3483755530u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorContains());
			meta.RegisterMethod(505785840u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorLength());
			meta.RegisterMethod(502968959u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorRemove());
			// Second table, for AIPlayer. It is stored under a different key, so the
			// behaviac.Agent table above stays in the dictionary.
			meta = new AgentMeta(585135264u);
			AgentMeta._AgentMetas_[1434789923u] = meta;
			// Each property carries its name plus a setter and getter delegate. Every delegate
			// casts the agent through object to AIPlayer, so it throws InvalidCastException if it
			// runs on an agent that is not an AIPlayer. AttackRange is read and written directly,
			// while the later properties go through _get_/_set_ accessor methods.
			meta.RegisterMemberProperty(4266983618u, (IProperty)new CMemberProperty<int>("AttackRange", (CMemberProperty<int>.SetFunctionPointer)delegate (behaviac.Agent self, int value) {
				((global::AIPlayer)(object)self).AttackRange = value;
			}, (CMemberProperty<int>.GetFunctionPointer)delegate (behaviac.Agent self) {
				return ((global::AIPlayer)(object)self).AttackRange;
			}));
			// Float property; the generic argument of CMemberProperty must match the accessor's
			// type.
			meta.RegisterMemberProperty(3650989309u, (IProperty)new CMemberProperty<System.Single>("LocateToMaxDuration", (CMemberProperty<System.Single>.SetFunctionPointer)delegate (behaviac.Agent self, System.Single value) {
				((global::AIPlayer)(object)self)._set_LocateToMaxDuration(value);
			}, (CMemberProperty<System.Single>.GetFunctionPointer)delegate (behaviac.Agent self) {
				return ((global::AIPlayer)(object)self)._get_LocateToMaxDuration();
			}));
			meta.RegisterMemberProperty(949669273u, (IProperty)new CMemberProperty<int>("MinPaintStep", (CMemberProperty<int>.SetFunctionPointer)delegate (behaviac.Agent self, int value) {
				((global::AIPlayer)(object)self)._set_MinPaintStep(value);
			}, (CMemberProperty<int>.GetFunctionPointer)delegate (behaviac.Agent self) {
				return ((global::AIPlayer)(object)self)._get_MinPaintStep();
			}));
			meta.RegisterMemberProperty(2987500990u, (IProperty)new CMemberProperty<int>("RandomFaceJump", (CMemberProperty<int>.SetFunctionPointer)delegate (behaviac.Agent self, int value) {
				((global::AIPlayer)(object)self)._set_RandomFaceJump(value);
			}, (CMemberProperty<int>.GetFunctionPointer)delegate (behaviac.Agent self) {
				return ((global::AIPlayer)(object)self)._get_RandomFaceJump();
			}));
			meta.RegisterMemberProperty(2841839125u, (IProperty)new CMemberProperty<System.Single>("SearchEnemyChance", (CMemberProperty<System.Single>.SetFunctionPointer)delegate (behaviac.Agent self, System.Single value) {
				((global::AIPlayer)(object)self)._set_SearchEnemyChance(value);
			}, (CMemberProperty<System.Single>.GetFunctionPointer)delegate (behaviac.Agent self) {
				return ((global::AIPlayer)(object)self)._get_SearchEnemyChance();
			}));
			meta.RegisterMemberProperty(1001782366u, (IProperty)new CMemberProperty<int>("SearchEnemyRange", (CMemberProperty<int>.SetFunctionPointer)delegate (behaviac.Agent self, int value) {
				((global::AIPlayer)(object)self)._set_SearchEnemyRange(value);
			}, (CMemberProperty<int>.GetFunctionPointer)delegate (behaviac.Agent self) {
				return ((global::AIPlayer)(object)self)._get_SearchEnemyRange();
			}));
			// Parameterless query returning a float; the first generic argument of CAgentMethod is
			// the return type.
			meta.RegisterMethod(950780549u, (IMethod)new CAgentMethod<System.Single>((CAgentMethod<System.Single>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).CheckBulletPercent();
			}
			)));
			// Void method whose two parameters arrive from the tree in the order the delegate
			// declares them: facing type first, then range.
			meta.RegisterMethod(876208800u, (IMethod)new CAgentMethodVoid<FaceToType, int>((CAgentMethodVoid<FaceToType, int>.FunctionPointer)((behaviac.Agent self, FaceToType faceToType, int range) => {
				((global::AIPlayer)(object)self).FaceTo(faceToType, range);
			}
			)));
			// The boolean queries from here on take no arguments and are suited to condition
			// nodes.
			meta.RegisterMethod(229843038u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsCurMapTileBlocked();
			}
			)));
			meta.RegisterMethod(2608353364u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsCurPaintTileMySide();
			}
			)));
			meta.RegisterMethod(1054489725u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsDead();
			}
			)));
			// Boolean query with one int argument, passed straight through as the distance.
			meta.RegisterMethod(2608240224u, (IMethod)new CAgentMethod<System.Boolean, int>((CAgentMethod<System.Boolean, int>.FunctionPointer)((behaviac.Agent self, int distance) => {
				return ((global::AIPlayer)(object)self).IsEnemyAround(distance);
			}
			)));
			meta.RegisterMethod(2560001420u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsForwardBlocked();
			}
			)));
			meta.RegisterMethod(3287572438u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsMoving();
			}
			)));
			meta.RegisterMethod(3476257442u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsStandOnMyFaction();
			}
			)));
			meta.RegisterMethod(4204600281u, (IMethod)new CAgentMethod<System.Boolean>((CAgentMethod<System.Boolean>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).IsStoped();
			}
			)));
			// Returns an EBTStatus, so the tree can take the result directly as the node's status.
			// The order of the four arguments is min range, max range, action, faction.
			meta.RegisterMethod(4022787631u, (IMethod)new CAgentMethod<EBTStatus, int, int, PlayerAction, TargetFaction>((CAgentMethod<EBTStatus, int, int, PlayerAction, TargetFaction>.FunctionPointer)((behaviac.Agent self, int rangeMin, int rangeMax, PlayerAction action, TargetFaction targetfaction) => {
				return ((global::AIPlayer)(object)self).LocateToFactionTileWithAction(rangeMin, rangeMax, action, targetfaction);
			}
			)));
			// Same shape as the call above, but the last argument selects a TargetType instead of
			// a TargetFaction.
			meta.RegisterMethod(289779818u, (IMethod)new CAgentMethod<EBTStatus, int, int, PlayerAction, TargetType>((CAgentMethod<EBTStatus, int, int, PlayerAction, TargetType>.FunctionPointer)((behaviac.Agent self, int rangeMin, int rangeMax, PlayerAction action, TargetType targetType) => {
				return ((global::AIPlayer)(object)self).LocateToTargetTileWithAction(rangeMin, rangeMax, action, targetType);
			}
			)));
			// The static logger is registered again under the same id, so trees that run on
			// AIPlayer can find it in this table as well.
			meta.RegisterMethod(1045109914u, (IMethod)new CAgentStaticMethodVoid<System.String>((CAgentStaticMethodVoid<System.String>.FunctionPointer)((System.String param0) => {
				behaviac.Agent.LogMessage(param0);
			}
			)));
			meta.RegisterMethod(4253847898u, (IMethod)new CAgentMethod<System.Single>((CAgentMethod<System.Single>.FunctionPointer)((behaviac.Agent self) => {
				return ((global::AIPlayer)(object)self).Random();
			}
			)));
			// Two int arguments and an int result; the first generic argument is the return type,
			// and min and max follow in that order.
			meta.RegisterMethod(4033147545u, (IMethod)new CAgentMethod<int, int, int>((CAgentMethod<int, int, int>.FunctionPointer)((behaviac.Agent self, int min, int max) => {
				return ((global::AIPlayer)(object)self).RandomRangeInt(min, max);
			}
			)));
			// Void call with no arguments, bound through the non-generic CAgentMethodVoid.
			meta.RegisterMethod(1376141657u, (IMethod)new CAgentMethodVoid((CAgentMethodVoid.FunctionPointer)((behaviac.Agent self) => {
				((global::AIPlayer)(object)self).Reset();
			}
			)));
			// The list helpers are repeated here so the AIPlayer table holds them under the same
			// ids as the base table.
			meta.RegisterMethod(2521019022u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorAdd());
			meta.RegisterMethod(2306090221u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorClear());
			meta.RegisterMethod(3483755530u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorContains());
			meta.RegisterMethod(505785840u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorLength());
			meta.RegisterMethod(502968959u, new BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorRemove());
			// Registers each agent and enum type under the name used in tree data, so names in the
			// data resolve to these types.
			AgentMeta.Register<behaviac.Agent>("behaviac.Agent");
			AgentMeta.Register<global::AIPlayer>("AIPlayer");
			AgentMeta.Register<global::PlayerAction>("PlayerAction");
			// Each enum gets a comparer type so that conditions in the trees can compare values of
			// that enum.
			ComparerRegister.RegisterType<global::PlayerAction, CompareValue_PlayerAction>();
			AgentMeta.Register<global::TargetFaction>("TargetFaction");
			ComparerRegister.RegisterType<global::TargetFaction, CompareValue_TargetFaction>();
			AgentMeta.Register<global::TargetType>("TargetType");
			ComparerRegister.RegisterType<global::TargetType, CompareValue_TargetType>();
			AgentMeta.Register<global::FaceToType>("FaceToType");
			ComparerRegister.RegisterType<global::FaceToType, CompareValue_FaceToType>();
			// Links the name AIPlayer to the AIPlayer type as a named instance for trees to look
			// up.
			Agent.RegisterInstanceName<global::AIPlayer>("AIPlayer");
			// Always reports success; no step above checks for failure.
			return true;
		}

		/// <summary>
		/// Undoes the name registrations made at the end of Load, in the same order, and always
		/// returns true.
		/// </summary>
		public override bool UnLoad()
		{
			AgentMeta.UnRegister<behaviac.Agent>("behaviac.Agent");
			AgentMeta.UnRegister<global::AIPlayer>("AIPlayer");
			AgentMeta.UnRegister<global::PlayerAction>("PlayerAction");
			AgentMeta.UnRegister<global::TargetFaction>("TargetFaction");
			AgentMeta.UnRegister<global::TargetType>("TargetType");
			AgentMeta.UnRegister<global::FaceToType>("FaceToType");
			Agent.UnRegisterInstanceName<global::AIPlayer>("AIPlayer");
			return true;
		}


		/// <summary>
		/// Void wrapper for Agent.VectorAdd. The list and the item are bound from strings when the
		/// tree loads and read from the agent each time the call runs.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorAdd : CAgentMethodVoidBase
		{
			/// <summary>
			/// Accessor for the target list, parsed as an IList property.
			/// </summary>
			private IInstanceMember _param0;
			/// <summary>
			/// Accessor for the item to add, parsed as a plain object so that any element type
			/// fits.
			/// </summary>
			private IInstanceMember _param1;

			
			public CMethod_behaviac_Agent_VectorAdd()
			{
			}
			/// <summary>
			/// Copy constructor used by Clone; it passes rhs to the base class.
			/// </summary>
			public CMethod_behaviac_Agent_VectorAdd(CMethod_behaviac_Agent_VectorAdd rhs) : base(rhs)
			{
			}
			
			/// <summary>
			/// Gives each use of the method its own instance, built by the copy constructor.
			/// </summary>
			public override IMethod Clone()
			{
				return new CMethod_behaviac_Agent_VectorAdd(this);
			}
			
			/// <summary>
			/// Needs at least two entries in paramStrs, or indexing throws. It records the instance
			/// name and turns each string into an accessor once, so Run does no parsing.
			/// </summary>
			public override void Load(System.String instance, System.String[] paramStrs)
			{
				_instance = instance;
				_param0 = AgentMeta.ParseProperty<System.Collections.IList>(paramStrs[0]);
				_param1 = AgentMeta.ParseProperty<System.Object>(paramStrs[1]);
			}
			
			/// <summary>
			/// Reads both values from self when the call runs, so the current list contents are
			/// used. A value that is not an IList reaches VectorAdd as null because of the as cast.
			/// </summary>
			public override void Run(behaviac.Agent self)
			{
				behaviac.Agent.VectorAdd(_param0.GetValueObject(self) as System.Collections.IList, _param1.GetValueObject(self));
			}
		}
		/// <summary>
		/// Void wrapper for Agent.VectorClear; it takes one list argument.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorClear : CAgentMethodVoidBase
		{
			private IInstanceMember _param0;

			
			public CMethod_behaviac_Agent_VectorClear()
			{
			}
			public CMethod_behaviac_Agent_VectorClear(CMethod_behaviac_Agent_VectorClear rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new CMethod_behaviac_Agent_VectorClear(this);
			}
			
			/// <summary>
			/// Needs at least one entry in paramStrs; only the list accessor is parsed.
			/// </summary>
			public override void Load(System.String instance, System.String[] paramStrs)
			{
				_instance = instance;
				_param0 = AgentMeta.ParseProperty<System.Collections.IList>(paramStrs[0]);
			}
			
			/// <summary>
			/// Resolves the list against self at run time and clears it.
			/// </summary>
			public override void Run(behaviac.Agent self)
			{
				behaviac.Agent.VectorClear(_param0.GetValueObject(self) as System.Collections.IList);
			}
		}
		/// <summary>
		/// Wrapper for Agent.VectorContains. Its result goes into the base class's return slot
		/// instead of being returned.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorContains : CAgentMethodBase<System.Boolean>
		{
			private IInstanceMember _param0;
			private IInstanceMember _param1;

			
			public CMethod_behaviac_Agent_VectorContains()
			{
			}
			public CMethod_behaviac_Agent_VectorContains(CMethod_behaviac_Agent_VectorContains rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new CMethod_behaviac_Agent_VectorContains(this);
			}
			
			/// <summary>
			/// Needs two entries in paramStrs: the list first, then the item to look for.
			/// </summary>
			public override void Load(System.String instance, System.String[] paramStrs)
			{
				_instance = instance;
				_param0 = AgentMeta.ParseProperty<System.Collections.IList>(paramStrs[0]);
				_param1 = AgentMeta.ParseProperty<System.Object>(paramStrs[1]);
			}
			
			/// <summary>
			/// Stores the boolean in _returnValue.value for the caller to read after Run.
			/// </summary>
			public override void Run(behaviac.Agent self)
			{
				_returnValue.value = behaviac.Agent.VectorContains(_param0.GetValueObject(self) as System.Collections.IList, _param1.GetValueObject(self));
			}
		}
		/// <summary>
		/// Wrapper for Agent.VectorLength; its int result goes into the base class's return slot.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorLength : CAgentMethodBase<System.Int32>
		{
			private IInstanceMember _param0;

			
			public CMethod_behaviac_Agent_VectorLength()
			{
			}
			public CMethod_behaviac_Agent_VectorLength(CMethod_behaviac_Agent_VectorLength rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new CMethod_behaviac_Agent_VectorLength(this);
			}
			
			/// <summary>
			/// Needs at least one entry in paramStrs, which is parsed as the list accessor.
			/// </summary>
			public override void Load(System.String instance, System.String[] paramStrs)
			{
				_instance = instance;
				_param0 = AgentMeta.ParseProperty<System.Collections.IList>(paramStrs[0]);
			}
			
			/// <summary>
			/// Resolves the list on each run, so the count matches the list as it is at that
			/// moment.
			/// </summary>
			public override void Run(behaviac.Agent self)
			{
				_returnValue.value = behaviac.Agent.VectorLength(_param0.GetValueObject(self) as System.Collections.IList);
			}
		}
		/// <summary>
		/// Void wrapper for Agent.VectorRemove, bound the same way as VectorAdd.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorRemove : CAgentMethodVoidBase
		{
			private IInstanceMember _param0;
			private IInstanceMember _param1;

			
			public CMethod_behaviac_Agent_VectorRemove()
			{
			}
			public CMethod_behaviac_Agent_VectorRemove(CMethod_behaviac_Agent_VectorRemove rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new CMethod_behaviac_Agent_VectorRemove(this);
			}
			
			/// <summary>
			/// Needs two entries in paramStrs: the list accessor first, then the item to remove.
			/// </summary>
			public override void Load(System.String instance, System.String[] paramStrs)
			{
				_instance = instance;
				_param0 = AgentMeta.ParseProperty<System.Collections.IList>(paramStrs[0]);
				_param1 = AgentMeta.ParseProperty<System.Object>(paramStrs[1]);
			}
			
			/// <summary>
			/// Both values are resolved against self when the call runs, then passed to the static
			/// helper.
			/// </summary>
			public override void Run(behaviac.Agent self)
			{
				behaviac.Agent.VectorRemove(_param0.GetValueObject(self) as System.Collections.IList, _param1.GetValueObject(self));
			}
		}
	}
}
