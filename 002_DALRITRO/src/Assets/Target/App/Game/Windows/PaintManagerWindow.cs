/*
 * A window with no behaviour of its own. Its initialize, show and hide hooks only forward to the
 * base Window, and finalize forwards and then writes a green-tagged debug log line.
 */
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Windows
{
    public class PaintManagerWindow : Window
    {
        public PaintManagerWindow() { }

        protected override void OnInitialize()
        {
            base.OnInitialize();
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
            TDebug.Log("<color=#00FF00>{0}</color>", "_TemplateWindow.OnFinalize");
        }
    }
}
