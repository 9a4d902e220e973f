/*
 * Death screen with a reborn countdown and the killer's name. Showing it closes every joystick and
 * hiding it reopens them, so the player has no stick input while it is up. The setters only write
 * to labels found in OnInitialize.
 */
using Assets.Target.Common.Controllers.Joystick;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;

namespace Assets.Target.App.Game.Windows
{
    public class DeathViewWindow : Window
    {
        protected Text mRebornTimmer;
        protected Text mKiller;

        public DeathViewWindow()
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            mRebornTimmer = this.GetComponent<Text>("RebornTimmer/Text");
            mKiller = this.GetComponent<Text>("Killer/Text");
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Joysticks stay closed until OnHide reopens them.
            Joystick.CloseAll();
        }

        protected override void OnHide()
        {
            base.OnHide();
            Joystick.OpenAll();
        }

        public void setTimmerText(float lastSec)
        {
            // The null check lets this be called before OnInitialize without throwing; the text is
            // then not updated.
            if (null != mRebornTimmer)
            {
                //倒计时
                mRebornTimmer.text = string.Format("{0}", (int)System.Math.Ceiling(lastSec));
            }
        }

        public void setKillerText(string killerName)
        {
            if (null != mKiller)
            {
                //击杀你的名字
                mKiller.text = string.Format("Killed by:{0}", killerName);
                // The killer label is activated only here, after its text is set.
                mKiller.gameObject.SetActive(true);
            }
        }
    }
}
