/*
 * Play button for the first match. A click sends a battle tracker event tagged "firstMatch", asks
 * the module to start matching and then disables the button. SetPlayButtonEnable is public so the
 * button can be turned back on.
 */
using UnityEngine.UI;
using UT_Core;

namespace UT_Windows
{
    public class FirstBattleWindow : Window
    {
        #region cache
        private UT_Modules.FirstBattleModule m_targetModule;
        private Button m_btn_play;
        #endregion
        #region malloc&free
        public FirstBattleWindow()
        {
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // cache
            m_targetModule = (UT_Modules.FirstBattleModule)m_module;
            m_btn_play = this.GetComponent<Button>("btn_play");
            // event
            AttachButton("btn_play", OnClick_btn_play);
        }
        #endregion

        private void OnClick_btn_play(Button button, params object[] args)
        {
            // Builds a battle category event with the pvp click segment plus "firstMatch" and
            // sends it before matching starts.
            DALRITRO.Basic.Trackers.GMTracker.Create(DALRITRO.Basic.Trackers.GMTracker.CategoryType.Battle).AppendSegment(DALRITRO.Basic.Trackers.GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK).AppendSegment("firstMatch").Send();
            m_targetModule.DoMatch();
            SetPlayButtonEnable(false);
        }

        public void SetPlayButtonEnable(bool enabled)
        {
            // Toggles the Button component itself rather than its interactable flag; a disabled
            // Button component ignores clicks.
            m_btn_play.enabled = enabled;
        }
    }
}
