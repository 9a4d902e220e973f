using UT_Core;
using UT_Windows;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;

namespace UT_Modules
{
    /// <summary>
    /// The battle's text: the ground the player has painted, and the time left as m:ss.
    /// </summary>
    [Window(typeof(InGameUIWindow), true)]
    public class InGameUIModule : Module
    {
        private int m_score = -1;
        private int m_remainTime = -1;

        public InGameUIWindow mainWindow { get; private set; }

        protected override void OnLoad()
        {
            base.OnLoad();
            mainWindow = (InGameUIWindow)m_window;
        }

        protected override void OnUnload()
        {
            mainWindow = null;
            base.OnUnload();
        }

        public void SetScoreStringVisible(bool visible)
        {
            mainWindow.SetScoreStringVisible(visible);
        }

        public void SetStateStringVisible(bool visible)
        {
            mainWindow.SetStateStringVisible(visible);
        }

        /// <summary>
        /// Seconds left in the battle; below zero reads as 0:00.
        /// </summary>
        public void SetRemainTime(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            if (seconds == m_remainTime)
            {
                return;
            }
            m_remainTime = seconds;
            mainWindow.updateStateString(string.Format("{0}:{1:00}", seconds / 60, seconds % 60));
        }

        /// <summary>
        /// Called every frame with the player's role: shows the tiles it has painted.
        /// </summary>
        public void UpdateUI(LogicRole role)
        {
            int score = (int)role.AbilitySystem.Properties[PropertyKey.Score].Value;
            if (score == m_score)
            {
                return;
            }
            m_score = score;
            mainWindow.updateScoreString(score.ToString());
        }
    }
}
