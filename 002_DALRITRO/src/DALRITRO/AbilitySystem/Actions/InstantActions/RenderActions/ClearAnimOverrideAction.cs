using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions
{
    /// <summary>
    /// Ends the target unit's animation override, but only if it is still the given state, so the
    /// end of an attack does not cut a death shown since.
    /// </summary>
    public class ClearAnimOverrideAction : InstantAbilityAction
    {
        public RoleAnimState AnimState { get; private set; }

        public ClearAnimOverrideAction(RoleAnimState animState)
        {
            AnimState = animState;
        }

        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget && Target.Unit.AbilitySystem.AnimStateOverride == AnimState)
            {
                Target.Unit.AbilitySystem.AnimStateOverride = null;
            }
        }
    }
}
