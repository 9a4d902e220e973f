/*
 * Nickname change dialog. OnShow clears the input, shows the current nickname as placeholder and
 * enables the controls. OK trims the text, checks it is 1 to 12 ASCII letters or digits, and
 * otherwise reports the failure through the module. A valid name is sent with the session user id,
 * and the controls stay disabled until SetInteractable(true) is called again, as OnShow does.
 */
using UnityEngine.UI;
using UT_Core;
using UT_Modules;
using SC.Network.Http;
using System.Text.RegularExpressions;

namespace UT_Windows
{
    public class ChangeNicknameWindow : Window
    {
        private const string PROMPT_CONTENT = "Please enter your new name,up to {0} characters";
        private const int NAME_LENGHT = 12;
        private const string REGEX_FORMAT = @"^[a-zA-Z0-9]*$";
        private const string ERROR_ALERT = "The name you entered contains an illegal character or exceeds the limit. Please enter again.";
        #region cache
        private ChangeNicknameModule m_ChangeNicknameModule;
        private InputField m_input_name;
        private Button m_btn_ok;
        private Button m_btn_cancel;
        #endregion
        #region malloc&free
        public ChangeNicknameWindow()
        {
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // cache
            m_ChangeNicknameModule = m_module as ChangeNicknameModule;
            m_input_name = this.GetComponent<InputField>("input_name");
            // Caps typing at 12 characters; the length check on OK is repeated after trimming.
            m_input_name.characterLimit = NAME_LENGHT;
            m_btn_ok = this.GetComponent<Button>("btn_ok");
            m_btn_cancel = this.GetComponent<Button>("btn_cancel");
            // event
            AttachButton("btn_ok", OnClick_btn_ok);
            AttachButton("btn_cancel", OnClick_btn_cancel);
        }
        #endregion

        protected override void OnShow()
        {
            base.OnShow();

            SetInteractable(true);

            // text
            SetText("text_content", string.Format(PROMPT_CONTENT, NAME_LENGHT));
            // The placeholder shows the current nickname while the input is empty.
            SetText("input_name/Placeholder", HttpClient.singleton.Session.Nickname);
            m_input_name.text = string.Empty;
        }

        private void OnClick_btn_ok(Button button, params object[] args)
        {
            string name = m_input_name.text.Trim();
            // Checked after trimming: "  bob  " becomes "bob", and all-whitespace input becomes
            // empty and fails.
            if(name.Length <= 0 || name.Length > NAME_LENGHT)
            {
                m_ChangeNicknameModule.OnChangeNameFail(ERROR_ALERT);
                return;
            }
            // Allows only letters and digits, so "bob_1" fails; the pattern would match an empty
            // string, but the length check already rejects it.
            Regex regex = new Regex(REGEX_FORMAT);
            if (!regex.IsMatch(name))
            {
                m_ChangeNicknameModule.OnChangeNameFail(ERROR_ALERT);
                return;
            }
            m_ChangeNicknameModule.ChangeName(HttpClient.singleton.Session.UserId, name);

            // Disabled so another click cannot send a second request.
            SetInteractable(false);
        }

        private void OnClick_btn_cancel(Button button, params object[] args)
        {
            m_ChangeNicknameModule.CloseModule();
        }

        public void SetInteractable(bool active)
        {
            m_input_name.interactable = active;
            m_btn_ok.interactable = active;
            m_btn_cancel.interactable = active;
        }
    }
}
