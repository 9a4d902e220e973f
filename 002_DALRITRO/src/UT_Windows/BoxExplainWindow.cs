/*
 * Shows localized string 33 as a notice and unregisters its own module when OK is clicked.
 */
using UnityEngine.UI;
using UT_Core;
using UT_Modules;

namespace UT_Windows
{
    public class BoxExplainWindow : Window
    {
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // 设置通告
            string str = Language.GetString(33);
            // Turns literal backslash-n sequences into real line breaks, so "a\nb" typed as text
            // becomes two lines.
            str = str.Replace("\\n", "\n");
            SetText("txt_content", str);

            AttachButton("btn_ok", OnClick_btn_ok);
        }

        private void OnClick_btn_ok(Button button, params object[] args)
        {
            Module.UnRegisterModule<BoxExplainModule>();
        }
    }
}
