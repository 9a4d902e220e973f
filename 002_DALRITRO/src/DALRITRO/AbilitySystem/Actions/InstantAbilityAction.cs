/*
 * Base for one-shot actions: attaching runs onPerform once and then clears IsRunning, so the
 * action never stays running.
 */
namespace DALRITRO.AbilitySystem.Actions
{
    public class InstantAbilityAction : AbilityAction
    {
        public InstantAbilityAction()
        {
        }

        protected override void onAttach()
        {
            base.onAttach();

            onPerform();

            IsRunning = false;
        }

        protected virtual void onPerform()
        {
        }
    }
}
