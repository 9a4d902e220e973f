/*
 * Sets the unit target's ability override for one trigger type to the named ability, through its
 * AbilitySystem; without a unit target it does nothing.
 */
using static Assets.Target.App.Game.Battle.Actors.Component.AbilitySystemComponent;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    public class ApplyAbilityOverrideAction : InstantAbilityAction
    {
        public string mAbilityName;
        public AbilityTiggerType mOverrideTigger;
        public ApplyAbilityOverrideAction(AbilityTiggerType trigger, string ability)
        {
            mOverrideTigger = trigger;
            mAbilityName = ability;
        }

        protected override void onPerform()
        {
            if (Target.HasUnitTarget)
            {
                Target.Unit.AbilitySystem.ApplyAbilityOverride(mOverrideTigger, mAbilityName);
            }
        }
    }
}
