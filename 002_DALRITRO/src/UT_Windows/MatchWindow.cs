/*
 * Matchmaking screen: each show hides the tip and match-count labels until SetTitle or
 * SetMatchDetail fills them, and shows the quit button only when no TutorialModule is found.
 * Quitting sends a tracker event, asks the BattleControllerModule to quit the battle with false,
 * then hides the window.
 */
using Assets.Target.App.Game.Modules;
using DALRITRO.Basic.Trackers;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Modules;
using UT_Utility;

namespace UT_Windows
{
    public class MatchWindow : Window
    {
        Text m_txt_tip;
        Text m_txt_matchNum;
        Button m_btn_quit;
        public MatchWindow() { }
        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_txt_tip = GetComponent<Text>("txt_tip");
            m_txt_matchNum = GetComponent<Text>("txt_matchNum");

            m_btn_quit = GetComponent<Button>("btn_quit");
            AttachButton("btn_quit", OnClick_btn_quit);
        }
        protected override void OnShow()
        {
            base.OnShow();

            // The object cast skips Unity's overloaded null check, so this tests only for a null
            // reference, unlike the checks in SetTitle and SetMatchDetail.
            if ((object)m_txt_tip != null) m_txt_tip.gameObject.SetActive(false);
            if ((object)m_txt_matchNum != null) m_txt_matchNum.gameObject.SetActive(false);

            var tutorialModule = Module.FindModule<TutorialModule>();
            m_btn_quit.gameObject.SetActive(tutorialModule == null);
        }
        public void SetTitle(string title)
        {
            if (m_txt_tip != null)
            {
                m_txt_tip.gameObject.SetActive(true);
                m_txt_tip.text = title;
            }
        }
        public void SetMatchDetail(string detail)
        {
            if (m_txt_matchNum != null)
            {
                m_txt_matchNum.gameObject.SetActive(true);
                m_txt_matchNum.text = detail;
            }
        }
        private void OnClick_btn_quit(Button button, params object[] args)
        {
            GMTracker.Create(GMTracker.CategoryType.Battle).AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK).AppendSegment("quitMatch").Send();
            var module = Module.FindModule<BattleControllerModule>();
            if (module != null) { module.QuitBattle(false); }

            this.Hide();
        }
    }
}
