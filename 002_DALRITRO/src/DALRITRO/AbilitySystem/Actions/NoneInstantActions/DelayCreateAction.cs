using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions.NoneInstantActions
{
    /// <summary>
    /// Creates an action once the delay (logic seconds) has passed and runs it on the owner's
    /// action manager, so the action reads the state of that moment (the caster's position and
    /// facing then).
    /// </summary>
    public class DelayCreateAction : AbilityAction
    {
        private Fix mDelay;
        private AbilityAction.ActionCreator mCreator;

        public DelayCreateAction(Fix delay, AbilityAction.ActionCreator creator)
        {
            mDelay = delay;
            mCreator = creator;
        }

        protected override void onTick(Fix delta)
        {
            base.onTick(delta);

            if (RunningTime >= mDelay)
            {
                IsRunning = false;
                AbilityAction action = mCreator != null ? mCreator() : null;
                if (action != null)
                {
                    Owner.AbilitySystem.Actions.RunAction(action);
                }
            }
        }
    }
}
