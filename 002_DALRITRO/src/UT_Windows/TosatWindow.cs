/*
 * Shows a brief text notice: ShowTosat makes the window visible, writes the message into the label
 * under the animator node and plays the toast_run state, using the Text and Animator that
 * OnInitialize resolves beforehand.
 */
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Action;
using UT_Data;
using UT_Modules;

namespace UT_Windows {
    public class TosatWindow : Window {
        private Text m_txt;         // 显示文字
        // 组件
        private Animator m_animator;    // 动画器
        private float m_duration;

        public TosatWindow() {

        }

        protected override void OnInitialize() {
            base.OnInitialize();
            m_txt = GetComponent<Text>("animator/txt");
            m_animator = GetComponent<Animator>("animator");
            m_duration = DUIAnimation.GetDuration("tosat", "toast_run");
        }

        public void ShowTosat(string txt) {
            Show();
            m_txt.text = txt;
            m_animator.Play("toast_run");
        }
    }
}
