/*
 * Applies one health change to the unit target, clamped between its MinHealth and MaxHealth, then
 * follows it up. The target gets the fight-engaged state modifier and has the ability set as its
 * last hitter, and the caster gains Power from health lost. A target brought down to MinHealth
 * gets the death state modifier and a unit-dead event, and the caster gets a flat Power bonus.
 * Targets already dead are skipped.
 */
using Assets.Target.App.Game.Battle.Configs.Defines.Heros;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Debug;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Properties.Configs;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;
using System;
using static Assets.Target.App.Game.Battle.Actors.Component.AbilitySystemComponent;
using DALRITRO.AbilitySystem.Base;
using Assets.Target.App.Game.Battle.Defines;
using Assets.Target.App.Game.Battle.Datas;
using chameleon.sync.controllers.game.actors.role;
namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
	public class ApplyAbilityHurtAction : InstantAbilityAction
	{
		private Ability mAbility;
        private Property.ModifiyOperation mOperation;
        private Fix mParam;
        /// <summary>
        /// Power granted to the caster per point of health lost, and the flat Power granted when
        /// the hit brings the target down.
        /// </summary>
        private Fix mPowerGenenRatioWhenHurt;
        private Fix mPowerGenenConstantWhenTargetDead;

        public ApplyAbilityHurtAction(Ability ability, Property.ModifiyOperation operation, Fix param, Fix powerGenenRatioWhenHurt, Fix powerGenenConstantWhenTargetDead)
        {
            mAbility = ability;
            mOperation = operation;
            mParam = param;
            mPowerGenenRatioWhenHurt = powerGenenRatioWhenHurt;
            mPowerGenenConstantWhenTargetDead = powerGenenConstantWhenTargetDead;
        }

        private void onTargetDead(LogicRole role)
        {
            // The death state modifier is instant, so it is applied through the target's action
            // manager before the death event is sent.
            var action = new ApplyStateModifierAction(BattleHeroConfigDefault.ModifierNames.death_autohold.ToString());
            action.Target.Type = RuntimeTargetType.Unit;
            action.Target.Unit = role;
            role.AbilitySystem.Actions.RunAction(action);
            role.AbilitySystem.Events.NotifyUnitDead(role);

            if (mAbility != null)
            {
                Fix bonus = mPowerGenenConstantWhenTargetDead;
                mAbility.Caster.AbilitySystem.Properties.ApplyModificationWithRangeProtectors(PropertyKey.Power,
                    Property.ModifiyOperation.ConstantAdd,
                    bonus,
                    PropertyKey.MinPower,
                    PropertyKey.MaxPower);
            }
        }

        private void onTargetHurt(LogicRole role, Fix valueChanged)
        {
            role.AbilitySystem.LastHitterAbility = mAbility;

            var action = new ApplyStateModifierAction(BattleHeroConfigDefault.ModifierNames.fight_engaged_autohold.ToString());
            action.Target.Type = RuntimeTargetType.Unit;
            action.Target.Unit = role;
            role.AbilitySystem.Actions.RunAction(action);

            // Power is paid only on a decrease or no change: valueChanged -40 with ratio 0.5 gives
            // 20 Power, clamped to MinPower..MaxPower. A heal gives nothing, and without an
            // ability no Power is granted, though the state modifier still applies.
            if (mAbility != null && valueChanged <= Fix.Zero)
            {
                Fix powerBonus = mPowerGenenRatioWhenHurt * (-valueChanged);
                mAbility.Caster.AbilitySystem.Properties.ApplyModificationWithRangeProtectors(PropertyKey.Power,
                    Property.ModifiyOperation.ConstantAdd,
                    powerBonus,
                    PropertyKey.MinPower,
                    PropertyKey.MaxPower);
            }
        }

        private Fix performOnTarget(LogicRole target)
        {
            if (target.AbilitySystem.IsOwnerDead)
            {
                return Fix.Zero;
            }
            else
            {
                Fix valueChanged = target.AbilitySystem.Properties.ApplyModificationWithRangeProtectors(PropertyKey.Health, mOperation, mParam, PropertyKey.MinHealth, PropertyKey.MaxHealth);
                onTargetHurt(target, valueChanged);
                // Death means health at or below MinHealth; the second IsOwnerDead check keeps
                // onTargetDead from running for a unit already marked dead.
                if (target.AbilitySystem.Properties[PropertyKey.MinHealth].Value >= Target.Unit.AbilitySystem.Properties[PropertyKey.Health].Value 
                    && !target.AbilitySystem.IsOwnerDead)
                {
                    onTargetDead(target);
                }
                return valueChanged;
            }
        }

        protected override void onPerform()
        {
            if (Target.HasUnitTarget)
            {
                performOnTarget(Target.Unit);
            }
        }
	}
}
