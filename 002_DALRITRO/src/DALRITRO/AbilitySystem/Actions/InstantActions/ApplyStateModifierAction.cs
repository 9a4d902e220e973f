/*
 * Adds the named state modifier to the unit target when performed; with no unit target nothing
 * happens.
 */
namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    public class ApplyStateModifierAction : InstantAbilityAction
    {
        public string ModifierName
        { get; private set; }

        public ApplyStateModifierAction(string modifierName)
        {
            ModifierName = modifierName;
        }

        protected override void onPerform()
        {
            if (Target.HasUnitTarget)
            {
                Target.Unit.AbilitySystem.Modifiers.AddStateModifer(ModifierName);
            }
        }
    }
}
