/*
 * Clears the unit target's ability override for the stored trigger type when performed, and does
 * nothing without a unit target.
 */
using static Assets.Target.App.Game.Battle.Actors.Component.AbilitySystemComponent;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    public class ClearAbilityOverrideAction : InstantAbilityAction
    {
        public AbilityTiggerType mOverrideTigger;
        public ClearAbilityOverrideAction(AbilityTiggerType trigger)
        {
            mOverrideTigger = trigger;
        }

        protected override void onPerform()
        {
            if (Target.HasUnitTarget)
            {
                Target.Unit.AbilitySystem.ClearAbilityOverride(mOverrideTigger);
            }
        }
    }
}
