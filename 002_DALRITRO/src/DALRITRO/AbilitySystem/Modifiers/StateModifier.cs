/*
 * Switches one state of its owner through the owner's StateManager counters and runs the config's
 * hooks around attach, detach, apply and reverse apply.
 */
using DALRITRO.AbilitySystem.Configs;

namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// Enables (or disables) one state of its owner while it is attached. Applying again while
    /// applied changes nothing, so a repeated think does not stack the state.
    /// </summary>
    public class StateModifier : Modifier
    {
        private bool mApplied;

        private StateModifierCfg Cfg
        {
            get { return (StateModifierCfg)Config; }
        }

        protected override void onAttached()
        {
            if (Cfg.OnAttach != null)
            {
                Cfg.OnAttach(this);
            }
            base.onAttached();
        }

        protected override void onDettached()
        {
            base.onDettached();
            if (Cfg.OnDettach != null)
            {
                Cfg.OnDettach(this);
            }
        }

        protected override void onApply(bool reverse = false)
        {
            // mApplied makes forward and reverse alternate: applying twice gives one increment,
            // and a reverse before any apply returns here, so this modifier never takes a count
            // below what it added.
            if (mApplied != reverse)
            {
                return;
            }
            mApplied = !reverse;

            switch (Cfg.Operation)
            {
                case StateModifierOperation.Enabled:
                    // Passing reverse lets the manager add 1 on apply and subtract 1 on reverse;
                    // any other operation still flips mApplied and runs the hooks.
                    Owner.AbilitySystem.States.EnableState(Cfg.StateKey, reverse);
                    break;
                case StateModifierOperation.Disabled:
                    Owner.AbilitySystem.States.DisableState(Cfg.StateKey, reverse);
                    break;
            }

            if (!reverse && Cfg.OnApply != null)
            {
                Cfg.OnApply(this);
            }
            else if (reverse && Cfg.OnUnApply != null)
            {
                Cfg.OnUnApply(this);
            }
        }
    }
}
