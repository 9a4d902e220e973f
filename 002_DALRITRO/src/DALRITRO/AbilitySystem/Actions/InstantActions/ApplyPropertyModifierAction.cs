/*
 * When performed, adds the named property modifier, with Param passed along, to the unit target's
 * modifiers; with no unit target it does nothing.
 */
using DALRITRO.AbilitySystem.Debug;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Properties.Configs;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    public class ApplyPropertyModifierAction : InstantAbilityAction
    {
        public string ModifierName
        { get; private set; }

        public Fix Param
        { get; private set; }

        public ApplyPropertyModifierAction(string modifierName, Fix param)
        {
            ModifierName = modifierName;
            Param = param;
        }

        protected override void onPerform()
        {
            if (Target.HasUnitTarget)
            {
                Target.Unit.AbilitySystem.Modifiers.AddPropertyModifer(ModifierName, Param);
            }
        }
    }
}
