using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions
{
    /// <summary>
    /// Makes the target unit show the given animation state instead of idle or run.
    /// </summary>
    public class ApplyAnimOverrideAction : InstantAbilityAction
    {
        public RoleAnimState AnimState { get; private set; }

        public ApplyAnimOverrideAction(RoleAnimState animState)
        {
            AnimState = animState;
        }

        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget)
            {
                Target.Unit.AbilitySystem.AnimStateOverride = AnimState;
            }
        }
    }
}
