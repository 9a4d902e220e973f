/*
 * Drives the loading screen: a progress slider with a percentage label, a version label and two
 * login buttons. The buttons start hidden and are hidden again on every show, after which the
 * window asks its LoadingModule to log in. Callers can re-show them with setLoginButtonsEnable,
 * and each click forwards to the module's normal or test login.
 */
using Assets.Target.App.Game.Modules;
using UnityEngine;
using UnityEngine.UI;
using UT_Utility;

namespace Assets.Target.App.Game.Windows
{
    public class LoadingWindow : UT_Core.Window
    {
        protected Slider mSliderProgress;
        protected Text mTextProgress;

        private Text m_txt_version;

        public LoadingWindow()
        {
        }

        protected override void OnInitialize()
        {
            TDebug.Log("<color=#00FF00>{0}</color>", "LoadingWindow.OnInitialize");

            base.OnInitialize();

            AttachButton("ButtonNormal", onBtnNormalClicked);
            AttachButton("ButtonTest", onBtnTestClicked);

            // Paths are relative to this window; the percentage label is the slider's child named
            // Text.
            mSliderProgress = GetComponent<Slider>("slider_progress");
            mTextProgress = GetComponent<Text>("slider_progress/Text");

            m_txt_version = GetComponent<Text>("txt_version");

            setLoginButtonsEnable(false);
        }

        public void setLoginButtonsEnable(bool enable)
        {
            GetGameObject("ButtonNormal").SetActive(enable);
            GetGameObject("ButtonTest").SetActive(enable);
        }

        /// <summary>
        /// val is the slider fraction; the label rounds up, so 0.423 becomes 43% and 0.999 becomes
        /// 100%.
        /// </summary>
        public void SetProgressValue(float val)
        {
            mSliderProgress.value = val;
            mTextProgress.text = string.Format("{0}%", Mathf.CeilToInt(val * 100));
        }

        public void SetVersion(string version)
        {
            m_txt_version.text = string.Format("ver:{0}", version);
        }

        protected override void OnShow()
        {
            TDebug.Log("<color=#00FF00>{0}</color>", "LoadingWindow.OnShow");
            base.OnShow();

            GetGameObject("ButtonNormal").SetActive(false);
            GetGameObject("ButtonTest").SetActive(false);
            // If m_module is not a LoadingModule the cast gives null and no login is started, here
            // or in either click handler.
            var module = m_module as LoadingModule;
            if (module != null) module.doLogin();
        }

        protected void onBtnNormalClicked(Button btn, params object[] param)
        {
            var module = m_module as LoadingModule;
            if (module != null) module.doLogin();
        }

        protected void onBtnTestClicked(Button btn, params object[] param)
        {
            var module = m_module as LoadingModule;
            if (module != null) module.doTestLogin();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
        }
    }
}
