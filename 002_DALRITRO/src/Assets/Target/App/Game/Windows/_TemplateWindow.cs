using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Windows
{
    /// <summary>
    /// The template for a new window, the partner of _TemplateModule: every override calls the
    /// base, and OnFinalize logs.
    /// </summary>
    public class _TemplateWindow : Window
    {
        public _TemplateWindow() { }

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
