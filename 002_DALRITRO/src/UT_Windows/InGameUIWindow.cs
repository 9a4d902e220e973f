/*
 * Shows score and state text inside a Panel; updates replace the text outright, and the visibility
 * setters toggle each text's background node, hiding the text with it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UT_Windows
{
    public class InGameUIWindow : UT_Core.Window
    {
        private Text mTxtScore;
        private Text mTxtState;

        public InGameUIWindow() { }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            mTxtScore = GetComponent<Text>(gameObject, "Panel/ImageScoreBg/Text");
            // The state string lives under the timer background, so SetStateStringVisible targets
            // ImageTimerBg.
            mTxtState = GetComponent<Text>(gameObject, "Panel/ImageTimerBg/Text");
        }

        public void updateStateString(string state)
        {
            mTxtState.text = state;
        }

        public void updateScoreString(string score)
        {
            mTxtScore.text = score;
        }

        public void SetStateStringVisible(bool visible)
        {
            string node = "Panel/ImageTimerBg";
            if (visible) { ShowNode(node); }
            else { HideNode(node); }
        }
        public void SetScoreStringVisible(bool visible)
        {
            string node = "Panel/ImageScoreBg";
            if (visible) { ShowNode(node); }
            else { HideNode(node); }
        }
    }
}
