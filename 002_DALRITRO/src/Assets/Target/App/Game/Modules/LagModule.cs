using SC.Network;
using UnityEngine;
using UT_Core;
using Assets.Target.App.Game.Windows;
using com.chameleon.moba.entitys;

namespace Assets.Target.App.Game.Modules
{
    /// <summary>
    /// The lag overlay: shown while no turn has come from the battle server for longer than the
    /// delay floor the server set at the battle's start, hidden again when turns resume. A battle
    /// that gets no turns (stand-alone) never shows it.
    /// </summary>
    [Window(typeof(LagWindow), true)]
    public class LagModule : Module
    {
        /// <summary>
        /// The floor BattleControllerModule starts from, in milliseconds.
        /// </summary>
        public const int DEFAULT_DELAY_MIN_LIMIT = 250;

        protected int mDelayMinLimit = DEFAULT_DELAY_MIN_LIMIT;
        protected int mTurnCount;
        protected bool mTurnsArrived;
        protected float mLastTurnTime;

        public void SetDelayMinLimit(int delayMinLimit)
        {
            mDelayMinLimit = delayMinLimit;
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            mTurnCount = TurnCount();
        }

        // Turns received by the room agent since it was made.
        protected static int TurnCount()
        {
            MessageStatistic turns;
            BattleRoomAgent.singleton.Statistic.RecieveMessageDetails.TryGetValue(typeof(s2c_turn).Name, out turns);
            return turns != null ? turns.Count : 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            float now = Time.realtimeSinceStartup;
            int count = TurnCount();
            if (count != mTurnCount)
            {
                mTurnCount = count;
                mTurnsArrived = true;
                mLastTurnTime = now;
            }
            bool lag = mTurnsArrived && BattleRoomAgent.singleton.IsConnected && (now - mLastTurnTime) * 1000f > mDelayMinLimit;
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
