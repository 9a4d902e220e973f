/*
 * Shows the battle start countdown in one text label found at initialize; callers push the
 * remaining time through SetCountdownSecond.
 */
using UnityEngine;
using UnityEngine.UI;
using UT_Core;

namespace Assets.Target.App.Game.Windows
{
    public class BattleStartCountDownWindow: Window
    {
        protected Text mTextCountdown;

        public BattleStartCountDownWindow()
        {

        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            mTextCountdown = this.GetComponent<Text>("text_countdown");
        }

        protected override void OnShow()
        {
            base.OnShow();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
        }

        // 更新倒计时
        public void SetCountdownSecond(float sec)
        {
            // Rounds up, so 2.1 seconds shows "3" and 0 shows "0"; it dereferences mTextCountdown,
            // so it needs OnInitialize to have run.
            mTextCountdown.text = string.Format("{0}", Mathf.CeilToInt(sec));
        }
    }
}
