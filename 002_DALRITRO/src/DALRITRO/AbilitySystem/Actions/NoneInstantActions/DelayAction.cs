using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions.NoneInstantActions
{
    /// <summary>
    /// Runs the given action on the owner's action manager once the delay (logic seconds) has
    /// passed, then ends.
    /// </summary>
    public class DelayAction : AbilityAction
    {
        private Fix mDelay;
        private AbilityAction mAction;

        public DelayAction(Fix delay, AbilityAction action)
        {
            mDelay = delay;
            mAction = action;
        }

        protected override void onTick(Fix delta)
        {
            base.onTick(delta);

            if (RunningTime >= mDelay)
            {
                IsRunning = false;
                if (mAction != null)
                {
                    Owner.AbilitySystem.Actions.RunAction(mAction);
                }
            }
        }
    }
}
