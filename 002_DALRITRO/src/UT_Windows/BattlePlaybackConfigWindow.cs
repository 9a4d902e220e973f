/*
 * One-button form: OK reads a token from an input field and gives it to the playback module. Its
 * own module is unregistered only when playback starts successfully.
 */
using UnityEngine.UI;
using UT_Core;
using UT_Modules;

namespace UT_Windows
{
    public class BattlePlaybackConfigWindow : Window
    {
        public BattlePlaybackConfigWindow()
        {
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();

            AttachButton("btn_ok", OnClick_btn_ok);
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
        }

        protected override void OnShow()
        {
        }

        private void OnClick_btn_ok(Button button, params object[] args)
        {
            var playbackModule = Module.FindModule<Assets.Target.App.Game.Modules.BattlePlaybackModule>();
            if (playbackModule != null)
            {
                var token = GetInputField("input_model");
                // If the module is missing or playback returns false, the window stays open so the
                // token can be entered again.
                if (playbackModule.PlaybackBattleByToken(token))
                {
                    Module.UnRegisterModule<BattlePlaybackConfigModule>();
                }
            }
        }
    }
}
