/*
 * Keeps one Ability per name for an owner, creating it from the shared config storage on the first
 * cast by that name, and ticks all of them together. When a Mana-paid cast fails its cost check,
 * the needed cost is recorded as the owner's LowManaThreshold.
 */
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using System.Collections.Generic;

namespace DALRITRO.AbilitySystem.Abilities
{
    public class AbilityManager
    {
        public LogicRole Owner { get; private set; }

        private Dictionary<string, Ability> mNamedAbilities = new Dictionary<string, Ability>();

        public AbilityManager(LogicRole owner)
        {
            Owner = owner;
        }

        public AbilityCastResult CastByName(string abilityName, bool checkOnly = false)
        {
            Ability ability = null;

            var castResult = AbilityCastResult.NoSuchAbility;

            // An unknown name is looked up in AbilityConfigStorage, and with no matching config
            // the result stays NoSuchAbility. A new ability is stored under the config's own Name
            // and kept even when the first call is only a check or fails.
            if (mNamedAbilities.TryGetValue(abilityName, out ability))
            {
                castResult = ability.Cast(checkOnly);
            }
            else
            {
                var abilityCfg = AbilityConfigStorage.Instance.AbilityConfigs.FindByName(abilityName);
                if (abilityCfg != null)
                {
                    ability = new Ability();
                    ability.Config = abilityCfg;
                    mNamedAbilities[abilityCfg.Name] = ability;

                    ability.Caster = Owner;
                    castResult = ability.Cast(checkOnly);
                }
            }
            // ability cannot be null here, since NoEnoughPoint only comes from a Cast call.
            if (castResult == AbilityCastResult.NoEnoughPoint && ability.Config.CostTargetPropery == PropertyKey.Mana)//不足的时候处理
            {                
                {
                    Owner.AbilitySystem.Properties[PropertyKey.LowManaThreshold].OriginalValue = ability.GetCost();
                }
            }

            return castResult;
        }

        /// <summary>
        /// Names never cast are ignored; stopping creates no ability.
        /// </summary>
        public void StopByName(string abilityName)
        {
            Ability ability = null;
            if (mNamedAbilities.TryGetValue(abilityName, out ability))
            {
                ability.Stop();
            }
        }

        public void Tick(Fix delta)
        {
            foreach (var each in mNamedAbilities)
            {
                each.Value.Tick(delta);
            }
        }
    }
}
