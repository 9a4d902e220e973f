/*
 * Shows one tutorial dialog line and keeps the middle background image sized to the dialog layout,
 * copying that size on every update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UT_Action;
using UT_Core;
using UT_Data;
using UT_Modules;

namespace UT_Windows {
    public class TutorialDialogWindow : Window {
        // 画布
        private RectTransform m_rt_layout_dialog;
        private Text m_txt_dialog;
        private RectTransform m_rt_img_bg_middle;

        public TutorialDialogWindow() {

        }
        protected override void OnInitialize() {
            base.OnInitialize();

            m_rt_layout_dialog = GetComponent<RectTransform>("Anchor/layout_dialog");
            m_txt_dialog = GetComponent<Text>("Anchor/layout_dialog/txt_dialog");
            m_rt_img_bg_middle = GetComponent<RectTransform>("Anchor/img_bg_middle");
        }

        protected override void OnUpdate(float deltaTime) {
            base.OnUpdate(deltaTime);
            // Copied on every update, so a later change in the layout's size reaches the
            // background without SetDialog having to resize it.
            m_rt_img_bg_middle.sizeDelta = m_rt_layout_dialog.sizeDelta;
        }

        /// <summary>
        /// The two-character sequence of a backslash followed by n, as it appears in text data,
        /// becomes a real line break before display.
        /// </summary>
        public void SetDialog(string dialog) {
            // 替换换行符
            dialog = dialog.Replace("\\n", "\n");
            m_txt_dialog.text = dialog;
        }
    }
}
