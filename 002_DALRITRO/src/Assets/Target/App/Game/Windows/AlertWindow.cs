using Assets.Target.App.Game.Modules;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;

namespace Assets.Target.App.Game.Windows
{
    /// <summary>
    /// The modal alert: a message and up to two buttons. A click hides the alert, clears the
    /// module's buttons and calls the module's callback with the clicked button.
    /// </summary>
    public class AlertWindow : Window
    {
        protected AlertModule mModule;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            mModule = m_module as AlertModule;
            AttachButton(getButtonPath(AlertModule.AlertButton.Positive), onPositiveClicked);
            AttachButton(getButtonPath(AlertModule.AlertButton.Nagetive), onNagetiveClicked);
        }

        public void SetButtonContent(AlertModule.AlertButton button, string content)
        {
            SetText(getButtonPath(button) + "/Text", content);
        }

        public void SetButtonEnable(AlertModule.AlertButton button, bool enable)
        {
            Button btn = GetComponent<Button>(getButtonPath(button));
            if (btn != null)
                btn.interactable = enable;
        }

        /// <summary>
        /// Shows the message, and of the two buttons those set in buttons.
        /// </summary>
        public void UpdateUI(AlertModule.AlertButton buttons, string content)
        {
            SetText("txt_content", content);
            GetGameObject(getButtonPath(AlertModule.AlertButton.Positive)).SetActive((buttons & AlertModule.AlertButton.Positive) != 0);
            GetGameObject(getButtonPath(AlertModule.AlertButton.Nagetive)).SetActive((buttons & AlertModule.AlertButton.Nagetive) != 0);
            // Above the other windows.
            transform.SetAsLastSibling();
        }

        protected string getButtonPath(AlertModule.AlertButton button)
        {
            return button == AlertModule.AlertButton.Positive ? "btn_positive" : "btn_negative";
        }

        // One handler a button: a handler attached twice would keep the first button's arguments.
        protected void onPositiveClicked(Button button, params object[] args)
        {
            onButtonClicked(AlertModule.AlertButton.Positive);
        }

        protected void onNagetiveClicked(Button button, params object[] args)
        {
            onButtonClicked(AlertModule.AlertButton.Nagetive);
        }

        protected void onButtonClicked(AlertModule.AlertButton clicked)
        {
            System.Action<AlertModule.AlertButton> callback = mModule.AlertButtonClicked;
            Hide();
            mModule.Reset();
            if (callback != null)
                callback(clicked);
        }
    }
}
