/*
 * Removes the named property modifier from the unit target's modifiers when performed; without a
 * unit target it has no effect.
 */
using DALRITRO.AbilitySystem.Targets;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    class ClearPropertyModifierAction : InstantAbilityAction
    {
        public string ModifierName
        { get; private set; }

        public ClearPropertyModifierAction(string modifierName)
        {
            ModifierName = modifierName;
        }

        protected override void onPerform()
        {
            if (Target.HasUnitTarget)
            {
                Target.Unit.AbilitySystem.Modifiers.ClearPropertyModifer(ModifierName);
            }
        }
    }
}
