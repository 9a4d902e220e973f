/*
 * Runs one role's ability system: it owns the modifier, ability, property, state, action and event
 * managers for a single LogicRole and advances them once per logic frame. TickLogicFrame ticks
 * abilities, then modifiers, then actions, and then runs a post-tick. The post-tick reads the
 * paint faction under the owner's position and uses it to set the faction move-speed scale and the
 * faction parts of mana, health and power regeneration, before applying that frame's regeneration.
 * Trigger types resolve to ability names through a per-trigger override table, falling back to the
 * hero config that QueryHeroConfig loads. The four sound and effect name queues are only exposed
 * here and are never read or filled by this code.
 */
using System;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Basic.FixNum;
using DALRITRO.Basic.Logging;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Actions;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Events;
using DALRITRO.AbilitySystem.Modifiers;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.States;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Controllers.Logic;
using DALRITRO.Sync.Data;
using System.Runtime.CompilerServices;
using com.chameleon.moba.entitys;
using chameleon.sync.controllers.game.actors;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Battle.Configs.Defines;
using System.Collections.Generic;
using Assets.Target.App.Game.Battle.Configs.Defines.Heros;
using Assets.Target.App.Game.Modules;

namespace Assets.Target.App.Game.Battle.Actors.Component {
	/// <summary>
	/// Implements the logic-component, content-hash and sync-processor interfaces, so both the
	/// logic loop and content checks reach the managers through this one object.
	/// </summary>
	public class AbilitySystemComponent : ILogicComponent, IContentVarifiable, ISyncLogicProcessor {
		/// <summary>
		/// None is the enum's default value; the other three map to hero-config ability names in
		/// getAbilityNameByTigger.
		/// </summary>
		public enum AbilityTiggerType {
			None,
			Attack,
			Sneak,
			Trick
		}

		/// <summary>
		/// Entries take precedence over the hero config for the same trigger until
		/// ClearAbilityOverride removes them.
		/// </summary>
		Dictionary<AbilityTiggerType , string> mAbilityTiggerOverrideMapping = new Dictionary<AbilityTiggerType , string> ();
		Ability mLastHitterAbility;

		/// <summary>
		/// Looked up lazily in GetFactorFactor; while the module can't be found the field stays
		/// null and the lookup repeats on every call.
		/// </summary>
		private PaintManagerModule mPaintModule;

		Queue<string> mPendingPlaySoundNames = new Queue<string> ();
		Queue<string> mPendingStopSoundNames = new Queue<string> ();
		Queue<string> mPendingShowEffectNames = new Queue<string> ();
		Queue<string> mPendingHideEffectNames = new Queue<string> ();

		/// <summary>
		/// Every manager receives the same owner; HeroConfig stays null until QueryHeroConfig is
		/// called.
		/// </summary>
		public AbilitySystemComponent(LogicRole owner) {
			Owner = owner;
			Modifiers = new ModifierManager (Owner);
			Abilities = new AbilityManager (Owner);
			Properties = new PropertyManager (Owner);
			States = new StateManager (Owner);
			Actions = new ActionManager (Owner);
			Events = new EventManager (Owner);
		}

		public LogicRole Owner { get; private set; }
		public AbilityManager Abilities { get; private set; }
		public ModifierManager Modifiers { get; private set; }
		public PropertyManager Properties { get; private set; }
		public StateManager States { get; private set; }
		public ActionManager Actions { get; private set; }
		public EventManager Events { get; private set; }
		public BattleHeroConfig HeroConfig { get; private set; }
		public RoleAnimState? AnimStateOverride { get; set; }

		public Queue<string> PendingPlaySoundNames {
			get { return mPendingPlaySoundNames; }
		}
		public Queue<string> PendingStopSoundNames {
			get { return mPendingStopSoundNames; }
		}
		public Queue<string> PendingShowEffectNames {
			get { return mPendingShowEffectNames; }
		}
		public Queue<string> PendingHideEffectNames {
			get { return mPendingHideEffectNames; }
		}

		/// <summary>
		/// Derived from the Dead state on every read rather than stored, so it changes as soon as
		/// the state manager adds or removes Dead.
		/// </summary>
		public bool IsOwnerDead {
			get { return States.HasState (StateType.Dead); }
		}

		public Ability LastHitterAbility {
			get { return mLastHitterAbility; }
			// While the owner is alive, a non-null hitter stamps LastHurtTime with the caster's
			// logic time, and a null value clears the hitter but keeps the old time; once the
			// owner is dead, both are reset whatever is assigned.
			set {
				if (IsOwnerDead == false) {
					if (value != null)
						Properties [PropertyKey.LastHurtTime].Value = value.Caster.context.LogicTime;
					mLastHitterAbility = value;
				} else {
					mLastHitterAbility = null;
					Properties [PropertyKey.LastHurtTime].Value = Fix.Zero;
				}
			}
		}

		public FixVec2 InitForward { get; set; }

		public FixVec2 InitPosition { get; set; }

		/// <summary>
		/// Casts the session's Profession to PlayerDisplay for the lookup; ApplyPropertyByConfigKey
		/// dereferences HeroConfig, so this must run before it.
		/// </summary>
		public void QueryHeroConfig() {
			HeroConfig = BattleConfigLoader.Instance.GetHeroConfigByDisplay ((PlayerDisplay)Owner.Session.Profession);
		}

		/// <summary>
		/// Sums the state hash with the action count shifted by 8 and the modifier count shifted by
		/// 16; e.g. 3 actions and 2 modifiers add 768 + 131072 = 131840.
		/// </summary>
		public int GetContentHashCode() {

			int result = 0;
			result += States.GetContentHashCode ();
			result += Actions.Count << 8;
			result += Modifiers.Count << 16;

			return result;
		}

		#region ILogicComponent

		/// <summary>
		/// All three managers tick with the same LogicFrameDuration, and the post-tick runs last so
		/// it sees modifiers and actions already updated for this frame.
		/// </summary>
		public void TickLogicFrame(SyncLogicContext context) {
			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "OnTickLogicFrame");

			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "Abilities");
			this.Abilities.Tick (context.LogicFrameDuration);
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "Abilities");

			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "Modifiers");
			this.Modifiers.Tick (context.LogicFrameDuration);
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "Modifiers");

			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "Actions");
			this.Actions.Tick (context.LogicFrameDuration);
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "Actions");

			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "gamePlayerPostTick");
			gamePlayerPostTick (context);
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "gamePlayerPostTick");

			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "OnTickLogicFrame");
		}
		#endregion

		/// <summary>
		/// Returns the override if one is set, otherwise the hero config's name, and null when
		/// there is neither an override nor a loaded config.
		/// </summary>
		string getAbilityNameByTigger(AbilityTiggerType abilityTigger) {
			string abilityToCast;

			if (mAbilityTiggerOverrideMapping.TryGetValue (abilityTigger, out abilityToCast))
				return abilityToCast;

			if (HeroConfig != null)
				abilityToCast = HeroConfig.GetAbilityNameByTrigger (abilityTigger);

			return abilityToCast;
		}

		/// <summary>
		/// checkOnly goes straight to CastByName, so the same trigger path can test castability
		/// without casting.
		/// </summary>
		public AbilityCastResult CastAbilityByTigger(AbilityTiggerType abilityTigger, bool checkOnly = false) {
			string abilityToCast = getAbilityNameByTigger (abilityTigger);

			return Abilities.CastByName (abilityToCast, checkOnly);
		}

		public void StopAbilityByTigger(AbilityTiggerType abilityTigger) {
			string abilityToCast = getAbilityNameByTigger (abilityTigger);

			Abilities.StopByName (abilityToCast);
		}

		public void ApplyAbilityOverride(AbilityTiggerType abilityTigger, string newAbility) {
			mAbilityTiggerOverrideMapping [abilityTigger] = newAbility;
		}

		public void ClearAbilityOverride(AbilityTiggerType abilityTigger) {
			mAbilityTiggerOverrideMapping.Remove (abilityTigger);
		}

		/// <summary>
		/// Returns +1 when the ground under the owner is painted with the owner's faction, -1 when
		/// it is painted with another non-zero faction, and 0 when it is unpainted (faction 0) or
		/// the paint module is missing.
		/// </summary>
		public Fix GetFactorFactor() {
			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "GetFactorFactor");
			if (mPaintModule == null)
				mPaintModule = UT_Core.Module.FindModule<PaintManagerModule> ();

			Fix factionFactor = Fix.Zero;
			if (mPaintModule != null) {
				byte worldPosFaction = mPaintModule.GetWorldPosFaction (Owner.Position);

				if (worldPosFaction == Owner.Session.Faction) {
					factionFactor = Fix.One;
				} else if (worldPosFaction != 0) {
					factionFactor = -Fix.One;
				}
			}
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "GetFactorFactor");
			return factionFactor;
		}

		/// <summary>
		/// Writes OriginalValue, the base value the regen formulas in gamePlayerPostTick read,
		/// rather than Value.
		/// </summary>
		public void ApplyPropertyByValue(PropertyKey keyToApply, Fix val) {
			Properties [keyToApply].OriginalValue = val;
		}

		/// <summary>
		/// Reads the level-indexed value of the named config entry; an unknown key leaves the
		/// property unchanged.
		/// </summary>
		public void ApplyPropertyByConfigKey(PropertyKey keyToApply, string configKey, int level = 1) {
			NamedValueCfg namedValueCfg = HeroConfig.GetNamedValueCfg (configKey);
			if (namedValueCfg != null)
				Properties [keyToApply].OriginalValue = namedValueCfg.Content.GetByLevel(level);
		}

		/// <summary>
		/// Applies the death_autohold state modifier to the owner first, then raises the unit-dead
		/// event.
		/// </summary>
		protected void onOwnerDead() {
			ApplyStateModifierAction deathCoreLockAction = new ApplyStateModifierAction (BattleHeroConfigDefault.ModifierNames.death_autohold.ToString());
			deathCoreLockAction.Target.Type = RuntimeTargetType.Unit;
			deathCoreLockAction.Target.Unit = Owner;
			Actions.RunAction (deathCoreLockAction);

			Events.NotifyUnitDead (Owner);
		}

		/// <summary>
		/// Skipped entirely while the owner is dead, so no regeneration or faction scaling happens
		/// on a dead owner.
		/// </summary>
		void gamePlayerPostTick(SyncLogicContext context) {
			if (IsOwnerDead)
				return;
			
			var sourceProperties = Owner.AbilitySystem.Properties;

			//  1. Calculate movement speed
			Fix factionFactor = GetFactorFactor (); 

			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "MoveSpeed");
			// The speed bonus needs both own-faction ground and the Sneak state, e.g. bonus scale
			// 0.3 gives 1.3; enemy ground with punishment 0.2 gives 0.8 whether sneaking or not;
			// every other case resets the scale to 1.
			if (factionFactor > Fix.Zero && States.HasState (StateType.Sneak)) {
				Fix factionFactorSpeedBonus = Fix.One + sourceProperties[PropertyKey.MoveSpeedFactionBonusScale].Value;
				sourceProperties [PropertyKey.MoveSpeedFactionScale].Value = factionFactorSpeedBonus;
			}
			else if (factionFactor < Fix.Zero) {
				Fix factionFactorSpeedPunishmentFactor = 
					Fix.One - sourceProperties [PropertyKey.MoveSpeedFactionPunishmentScale].Value;
				sourceProperties [PropertyKey.MoveSpeedFactionScale].Value = factionFactorSpeedPunishmentFactor;
			}
			else {
				sourceProperties [PropertyKey.MoveSpeedFactionScale].Value = Fix.One;
			}
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "MoveSpeed");

			//  2. Mana process
			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "Mana");
			// The faction term is factor × ratio × base regen, e.g. base ManaRegen 2 with bonus
			// ratio 0.5 adds +1, and punishment ratio 0.5 adds -1.
			var manaRegenFaction = sourceProperties[PropertyKey.ManaRegenFaction];
			if (factionFactor > Fix.Zero && States.HasState (StateType.Sneak)) {
				var regenRateSpeedFactionBonusRatio = sourceProperties[PropertyKey.ManaRegenFactionBonusScale];
				manaRegenFaction.Value = factionFactor * regenRateSpeedFactionBonusRatio.Value * sourceProperties[PropertyKey.ManaRegen].OriginalValue;
			}
			else if (factionFactor < Fix.Zero) {
				var regenRateSpeedFactionPunishmentRatio = sourceProperties[PropertyKey.ManaRegenFactionPunishmentScale];
				manaRegenFaction.Value = factionFactor * regenRateSpeedFactionPunishmentRatio.Value * sourceProperties[PropertyKey.ManaRegen].OriginalValue;
			}
			else {
				manaRegenFaction.Value = Fix.Zero;
			}

			// Combines current regen with the faction term per second of frame, then adds it to
			// Mana clamped between MinMana and MaxMana.
			var manaDelta = (sourceProperties[PropertyKey.ManaRegen].Value + manaRegenFaction.Value) * context.LogicFrameDuration;
			Properties.ApplyModificationWithRangeProtectors(PropertyKey.Mana, Property.ModifiyOperation.ConstantAdd, manaDelta, PropertyKey.MinMana, PropertyKey.MaxMana);
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "Mana");

			//  3. Health process
			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "Health");
			// Unlike mana and power, the health bonus is gated on not being in a fight rather than
			// on Sneak.
			var isFighting = States.HasState (StateType.FightEngaged);
			var healthRegenFaction = sourceProperties[PropertyKey.HealthRegenFaction];
			if (factionFactor > Fix.Zero && !isFighting) {
				var regenRateSpeedFactionBonusRatio = sourceProperties[PropertyKey.HealthRegenFactionBonusScale];
				healthRegenFaction.Value = factionFactor * regenRateSpeedFactionBonusRatio.Value * sourceProperties[PropertyKey.HealthRegen].OriginalValue;
			}
			else if (factionFactor < Fix.Zero) {
				var regenRateSpeedFactionPunishmentRatio = sourceProperties[PropertyKey.HealthRegenFactionPunishmentScale];
				healthRegenFaction.Value = factionFactor * regenRateSpeedFactionPunishmentRatio.Value * sourceProperties[PropertyKey.HealthRegen].OriginalValue;
			}
			else {
				healthRegenFaction.Value = Fix.Zero;
			}

			var healthDelta = (healthRegenFaction.Value + sourceProperties[PropertyKey.HealthRegen].Value) * context.LogicFrameDuration;
			// A zero delta leaves Health alone; a positive delta is added with the
			// MinHealth/MaxHealth clamp.
			if (healthDelta > Fix.Zero) {
				sourceProperties.ApplyModificationWithRangeProtectors (PropertyKey.Health, Property.ModifiyOperation.ConstantAdd, healthDelta, PropertyKey.MinHealth, PropertyKey.MaxHealth);
			}
			else if (healthDelta < Fix.Zero) {
				// For a negative delta, this branch leaves Health unchanged and applies the
				// fight_engaged_autohold modifier to the owner instead.
				var deathAction = new ApplyStateModifierAction(BattleHeroConfigDefault.ModifierNames.fight_engaged_autohold.ToString());
				deathAction.Target.Type = RuntimeTargetType.Unit;
				deathAction.Target.Unit = Owner;
				Actions.RunAction(deathAction);

				// Death fires when Health is at or below MinHealth; the IsOwnerDead check keeps
				// onOwnerDead from running again once Dead is present.
				if (sourceProperties [PropertyKey.MinHealth].Value >= sourceProperties [PropertyKey.Health].Value && !IsOwnerDead) {
					// owner dead
					onOwnerDead ();
				}
			}
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "Health");

			//  4. Power process
			SmartProfiler.Instance.BeginSample (SmartProfiler.Category.AbilitySystem, "Power");
			// Same pattern as mana: the bonus needs own-faction ground plus Sneak, and the result
			// is clamped between MinPower and MaxPower.
			var powerRegenFaction = sourceProperties[PropertyKey.PowerRegenFaction];
			var powerRegen = sourceProperties [PropertyKey.PowerRegen];
			if (factionFactor > Fix.Zero && States.HasState (StateType.Sneak)) {
				var regenRateSpeedFactionBonusRatio = sourceProperties[PropertyKey.PowerRegenFactionBonusScale];
				powerRegenFaction.Value = factionFactor * regenRateSpeedFactionBonusRatio.Value * powerRegen.OriginalValue;
			}
			else if (factionFactor < Fix.Zero) {
				var regenRateSpeedFactionPunishmentRatio = sourceProperties[PropertyKey.PowerRegenFactionPunishmentScale];
				powerRegenFaction.Value = factionFactor * regenRateSpeedFactionPunishmentRatio.Value * powerRegen.OriginalValue;
			}
			else {
				powerRegenFaction.Value = Fix.Zero;
			}

			var powerDelta = (powerRegenFaction.Value + powerRegen.Value) * context.LogicFrameDuration;
			sourceProperties.ApplyModificationWithRangeProtectors(PropertyKey.Power, Property.ModifiyOperation.ConstantAdd, powerDelta, PropertyKey.MinPower, PropertyKey.MaxPower);
			SmartProfiler.Instance.EndSample (SmartProfiler.Category.AbilitySystem, "Power");
		}
	}
}
