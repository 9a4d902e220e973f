using SC.Network;
using UT_Core;
using Assets.Target.App.Game.Windows;

namespace Assets.Target.App.Game.Modules
{
    /// <summary>
    /// The lag overlay: shown while the last round trip to the battle server is longer than the
    /// delay floor the server set at the battle's start.
    /// </summary>
    [Window(typeof(LagWindow), true)]
    public class LagModule : Module
    {
        /// <summary>
        /// The floor BattleControllerModule starts from, in milliseconds.
        /// </summary>
        public const int DEFAULT_DELAY_MIN_LIMIT = 250;

        protected int mDelayMinLimit = DEFAULT_DELAY_MIN_LIMIT;

        public void SetDelayMinLimit(int delayMinLimit)
        {
            mDelayMinLimit = delayMinLimit;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            BattleRoomAgent agent = BattleRoomAgent.singleton;
            bool lag = agent.IsConnected && agent.Statistic.DelayStatistic.Current > mDelayMinLimit;
            if (lag && !m_window.isActive)
            {
                m_window.Show();
            }
            else if (!lag && m_window.isActive)
            {
                m_window.Hide();
            }
        }
    }
}
