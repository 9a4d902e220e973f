/*
 * Drives the battle-end countdown window from the remaining seconds. SetRemainTime acts only when
 * the value changes. At 60 or 59 it starts the sixty-second cue, and at 10 or below it shows the
 * number. Other values only update the stored second.
 */
using UnityEngine;
using UT_Core;
using UT_Windows;

namespace UT_Modules
{
    [Window(typeof(BattleEndCountdownWindow))]
    public class BattleEndCountdownModule : Module
    {
        private BattleEndCountdownWindow m_BattleEndCountdownWindow;

        public BattleEndCountdownModule()
        {
        }

        private int m_lastSec;

        protected override void OnLoad()
        {
            base.OnLoad();

            m_BattleEndCountdownWindow = (BattleEndCountdownWindow)this.m_window;
        }
   

        /// <summary>
        /// m_lastSec starts at 0, so a first call with 0 changes nothing.
        /// </summary>
        public void SetRemainTime(int sec)
        {
            if( m_lastSec != sec)
            {
                m_lastSec = sec;
                if(m_lastSec == 60 || m_lastSec == 59)
                {
                    m_BattleEndCountdownWindow.Countdown60s();
                }
                else if(m_lastSec <= 10)
                {
                    m_BattleEndCountdownWindow.SetCountdown(m_lastSec);
                }                
            }
        }

    }
}
