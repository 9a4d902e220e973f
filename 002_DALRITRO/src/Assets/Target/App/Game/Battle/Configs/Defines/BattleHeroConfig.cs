/*
 * Hero battle configuration that turns the ability-definition phase into per-trigger hooks and
 * records the resulting ability names. Its sealed ability hook calls the attack, trick and sneak
 * hooks in that order and maps each non-null result's name to its trigger type, then runs a hook
 * for additional abilities. Subclasses supply abilities by overriding those hooks.
 * GetAbilityNameByTrigger later reads the map.
 */
using UnityEngine;
using Assets.Target.App.Game.Battle.Configs;
using DALRITRO.Basic.FixNum;
using DALRITRO.AbilitySystem.Configs;
using static Assets.Target.App.Game.Battle.Actors.Component.AbilitySystemComponent;
using System.Collections.Generic;

namespace Assets.Target.App.Game.Battle.Configs.Defines
{
    public class BattleHeroConfig : BattleConfig
    {
        /// <summary>
        /// Filled only during onDefineAbilityConfigs; a trigger gets an entry only when its hook
        /// returned a config.
        /// </summary>
        private Dictionary<AbilityTiggerType, string> mAbilityTriggerConfig = new Dictionary<AbilityTiggerType, string>();

        public BattleHeroConfig( string name ) :base(name)
        {

        }

        /// <summary>
        /// 角色走路声音
        /// </summary>
        public string RoleMoveSoundName
        {
            get;
            set;
        }


        public string GetAbilityNameByTrigger(AbilityTiggerType triggerType)
        {
            // TryGetValue leaves the name at null when the trigger has no entry, so unmapped
            // triggers return null.
            mAbilityTriggerConfig.TryGetValue(triggerType, out string abilityName);
            return abilityName;
        }

        /// <summary>
        /// Sealed, so subclasses define abilities only through the per-trigger hooks and
        /// onDefineAdditionalAbilities.
        /// </summary>
        protected sealed override void onDefineAbilityConfigs()
        {
            base.onDefineAbilityConfigs();

            AbilityCfg attackAbility = onDefineAttackAbility();
            // A hook returning null, the base behaviour, leaves that trigger unmapped.
            if(attackAbility != null)
            {
                mAbilityTriggerConfig[AbilityTiggerType.Attack] = attackAbility.Name;
            }

            AbilityCfg trickAbility = onDefineTrickAbility();
            if(trickAbility != null)
            {
                mAbilityTriggerConfig[AbilityTiggerType.Trick] = trickAbility.Name;
            }

			AbilityCfg seakAbility = onDefineSeakAbility();
			if(seakAbility != null)
			{
				mAbilityTriggerConfig[AbilityTiggerType.Sneak] = seakAbility.Name;
			}

            // Abilities made here get no trigger entry and can be found only by name.
            onDefineAdditionalAbilities();
        }

		protected virtual AbilityCfg onDefineSeakAbility()
		{
			return null;
		}

        protected virtual AbilityCfg onDefineAttackAbility()
        {
            return null;
        }

        protected virtual AbilityCfg onDefineTrickAbility()
        {
            return null;
        }

        protected virtual void onDefineAdditionalAbilities()
        {
        }
    }
}
