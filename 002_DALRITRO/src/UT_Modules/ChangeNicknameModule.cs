/*
 * Changes the player's nickname through an HTTP command and reports the outcome. ChangeName sends
 * the "mn" command with uid and nickname, and OnResponse handles the reply. A returned nickname
 * string updates the session, refreshes the lobby, re-enables the window and unregisters the
 * module. Every other outcome goes through OnChangeNameFail, which shows an alert whose OK button
 * makes the window interactable again.
 */
using UnityEngine;
using UT_Core;
using UT_Windows;
using SC.Network.Http;
using DALRITRO.Basic.Json;
using System;

namespace UT_Modules
{
    [Window(typeof(ChangeNicknameWindow))]
    public class ChangeNicknameModule : Module
    {
        private ChangeNicknameWindow m_ChangeNicknameWindow;
        private const string ERROR_ALERT = "The name has been used, please try again.";

        public ChangeNicknameModule()
        {
        }

        protected override void OnLoad()
        {
            base.OnLoad();

            m_ChangeNicknameWindow = (ChangeNicknameWindow)this.m_window;
        }

        public void CloseModule()
        {
            UnRegisterModule<ChangeNicknameModule>();
        }

        /// <summary>
        /// Sends the request and returns immediately; the result only arrives later through
        /// OnResponse.
        /// </summary>
        public void ChangeName(long uid, string nickname)
        {
            SC.Network.Http.HttpCommand httpCommand = new SC.Network.Http.HttpCommand();
            httpCommand.Name = "mn";
            httpCommand.Params["uid"] = uid;
            httpCommand.Params["nickname"] = nickname;
            httpCommand.OnResponse = this.OnResponse;
            HttpClient.singleton.SendCommand(httpCommand);
        }

        private void OnResponse(HttpResponse response)
        {
            // A reply that arrives after the window is gone or inactive is dropped without any
            // alert.
            if (m_ChangeNicknameWindow == null || !m_ChangeNicknameWindow.isActive)
                return;

            if (response.IsHttpError)
            {
                OnChangeNameFail(response.ErrorMessage);
                return;
            }
            bool hasErrorCode = response.Data.HasField("code");
            bool hasSuccessData = response.Data.HasField("nickname");


            // A code counts as an error only when no nickname came back. If both fields are
            // present, the success path below handles the reply.
            if (hasErrorCode && !hasSuccessData)
            {
                JSONObject codeObj = response.Data["code"];
                if (codeObj != null && codeObj.IsNumber)
                {
                    // The number is parsed from its JSON text. Code 56 maps to the name-taken
                    // message, and any other code is shown as a number.
                    int serverErrorCode = int.Parse(codeObj.ToString());
                    string additionalAlert = string.Empty;
                    switch (serverErrorCode)
                    {
                        case 56:
                            additionalAlert = ERROR_ALERT;
                            break;
                        default:
                            additionalAlert = string.Format("server error code:{0}", serverErrorCode);
                            break;
                    }
                    OnChangeNameFail(additionalAlert);
                    return;
                }
            }

            // A nickname field that is not a string falls through to the unknown-error alert. So
            // does a code field that is not a number.
            if (hasSuccessData)
            {
                JSONObject result = response.Data["nickname"];
                if (result != null && result.IsString)
                {
                    ///update session's nickname
                    HttpClient.singleton.Session.Nickname = result.ValueAsString();

                    GameLobbyModule glm = Module.FindModule<GameLobbyModule>();
                    if (glm != null)
                    {
                        glm.targetWindow.RefreshUI();
                    }

                    // Input is re-enabled before CloseModule unregisters this module.
                    m_ChangeNicknameWindow.SetInteractable(true);
                    CloseModule();
                    return;
                }
            }

            OnChangeNameFail("Unknown error");
        }

        /// <summary>
        /// Without an AlertModule nothing is shown, and the window stays as it is.
        /// </summary>
        public void OnChangeNameFail(string alertTxt)
        {

            Assets.Target.App.Game.Modules.AlertModule alertModule = Module.FindModule<Assets.Target.App.Game.Modules.AlertModule>();
            if (alertModule != null)
            {
                alertModule.SetButtonText(Assets.Target.App.Game.Modules.AlertModule.AlertButton.Positive, "OK");
                Action<Assets.Target.App.Game.Modules.AlertModule.AlertButton> callback = (Assets.Target.App.Game.Modules.AlertModule.AlertButton button)
                    =>
                {
                    if (button == Assets.Target.App.Game.Modules.AlertModule.AlertButton.Positive)
                    {
                        m_ChangeNicknameWindow.SetInteractable(true);
                    }
                };
                alertModule.ShowAlert(alertTxt, callback);
            }
        }
    }
}
