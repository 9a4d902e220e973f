using System;
using UT_Core;
using Assets.Target.App.Game.Utils;

namespace UT_Modules
{
    /// <summary>
    /// The notice that the lobby's maps have refreshed. The map slots set the refresh time and the
    /// coins still to win before it; a phone would schedule a system notification for that time,
    /// here the lobby tells it with a toast when the time comes.
    /// </summary>
    public class LocalNotificationModule : Module
    {
        private const string NOTICE = "The maps have refreshed! {0} coins were still to win.";

        private DateTime m_refreshMapTime;
        private bool m_pending;

        /// <summary>
        /// Setting a time still to come schedules the notice; a time already past cancels it.
        /// </summary>
        public DateTime refreshMapTime
        {
            get
            {
                return m_refreshMapTime;
            }
            set
            {
                m_refreshMapTime = value;
                m_pending = TimeHelper.ReduceUtcNow(value).Ticks > 0;
            }
        }

        public float remainingCoins { get; set; }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            if (!m_pending || TimeHelper.ReduceUtcNow(m_refreshMapTime).Ticks > 0)
            {
                return;
            }
            m_pending = false;
            // Told only in the lobby, not over a battle.
            TosatModule toast = FindModule<TosatModule>();
            if (toast != null && FindModule<GameLobbyModule>() != null)
            {
                toast.ShowTosat(string.Format(NOTICE, remainingCoins));
            }
        }
    }
}
