/*
 * A window whose four lifecycle hooks each call the base implementation first. Each then logs the
 * concrete type name and the hook name inside a green color tag, for example
 * "RobotControllerWindow.OnShow".
 */
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Windows
{
    public class RobotControllerWindow : Window
    {
        public RobotControllerWindow() { }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            TDebug.Log("<color=#00FF00>{0}.OnInitialize</color>", this.GetType().Name);
        }

        protected override void OnShow()
        {
            base.OnShow();
            TDebug.Log("<color=#00FF00>{0}.OnShow</color>", this.GetType().Name);
        }

        protected override void OnHide()
        {
            base.OnHide();
            TDebug.Log("<color=#00FF00>{0}.OnHide</color>", this.GetType().Name);
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
            TDebug.Log("<color=#00FF00>{0}.OnFinalize</color>", this.GetType().Name);
        }
    }
}
