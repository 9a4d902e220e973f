/*
 * Caches its module as a GameModule during initialization and plays the battle_field_out music
 * each time the window is shown.
 */
using UT_Modules;

namespace UT_Windows
{
    public class GameWindow : UT_Core.Window
    {
        private GameModule m_targetModule;
        public GameWindow() { }
        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_targetModule = m_module as GameModule;
        }
        protected override void OnShow()
        {
            base.OnShow();

            m_targetModule.PlayAudio(EMusic.battle_field_out);
        }
    }
}
