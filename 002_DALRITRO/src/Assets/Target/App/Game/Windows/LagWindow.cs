/*
 * Moving the transform to last sibling on each show draws this window above its siblings in the
 * UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Target.App.Game.Windows
{
    public class LagWindow : UT_Core.Window
    {
        public LagWindow()
        {
        }

        protected override void OnShow()
        {
            base.OnShow();

            transform.SetAsLastSibling();
        }
    }
}
