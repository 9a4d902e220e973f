/*
 * Starts a first match for a fixed profession. DoMatch sends the "rf" command with the room model
 * and user id. It then registers MatchModule showing "Connecting", with OnMatchDone as its done
 * callback. The response handler reads serverInfo, copies host, port and zone into the room
 * agent's connection config, and hands off to BattleControllerModule.BeginMatch. An HTTP error or
 * a missing serverInfo object goes to OnMatchFailed instead, which re-enables the play button and
 * shows an alert.
 */
using UT_Core;
using UT_Windows;
using UnityEngine;
using SC.Network;
using SC.Network.Battle;
using chameleon;
using Assets.Target.App.Game.Modules;
using SC.Network.Http;
using DALRITRO.Basic.Json;
using System;
using UT_Utility;

namespace UT_Modules
{
    [Window(typeof(FirstBattleWindow))]
    public class FirstBattleModule : Module
    {
        /// <summary>
        /// The same profession value is used both to look up the user's role and in BeginMatch.
        /// </summary>
        const int PROFESSION = 2;


        private FirstBattleWindow m_targetWindow;

        public FirstBattleModule()
        {
        }

        protected override void OnLoad()
        {
            base.OnLoad();

            this.m_targetWindow = (FirstBattleWindow)this.m_window;

        }


        public void DoMatch()
        {
            SC.Network.Http.HttpCommand httpCommand = new SC.Network.Http.HttpCommand();
            httpCommand.Name = "rf";
            httpCommand.Params["model"] = BattleRoomAgent.singleton.Config.Model; 
            httpCommand.Params["uid"] = HttpClient.singleton.Session.UserId;
            httpCommand.OnResponse = this.OnHandleMatchResponse;
            HttpClient.singleton.SendCommand(httpCommand);

            // MatchModule is registered right after the request is sent, before any response
            // arrives.
            MatchModule matchModule = Module.RegisterModule<MatchModule>(false);
            matchModule.SetTitle("Connecting");


            matchModule.SetMatchDoneCallback(OnMatchDone);
        }

        private void OnHandleMatchResponse(SC.Network.Http.HttpResponse response)
        {
            
            // Both failure branches log the user id and end in OnMatchFailed, which re-enables the
            // play button.
            if (response.IsHttpError)
            {
                TDebug.LogError("Cannot join room: http error:{0}", HttpClient.singleton.Session.UserId);
                OnMatchFailed();
                return;
            }
            JSONObject serverObj = response.Data["serverInfo"];
            if(serverObj == null || !serverObj.IsObject)
            {
                TDebug.LogError("Cannot join room: server error:{0}", HttpClient.singleton.Session.UserId);
                OnMatchFailed();
                return;
            }
            // The domain is only logged. Only ip, port and zone reach the connection config, and
            // the port is read as a long and cast to int.
            string domain = serverObj["domain"].ValueAsString();
            string ip = serverObj["ip"].ValueAsString();
            int port = (int)serverObj["port"].ValueAsLong();
            string zone = serverObj["zone"].ValueAsString();
            TDebug.Log("domain:{0}", domain);
            TDebug.Log("ip:{0}", ip);
            TDebug.Log("port:{0}", port);
            TDebug.Log("zone:{0}", zone);

            // The connection config is filled in before BeginMatch, which runs right after with
            // the same room agent.
            BattleRoomAgent.singleton.Config.ConnectionConfig.Host = ip;
            BattleRoomAgent.singleton.Config.ConnectionConfig.Port = port;
            BattleRoomAgent.singleton.Config.ConnectionConfig.Zone = zone;

            // The role id comes from the session's role for PROFESSION.
            int  role = HttpClient.singleton.Session.GetUserRole(PROFESSION).Id;
            BattleControllerModule battleControllerModule = Module.RegisterModule<BattleControllerModule>(false);
            battleControllerModule.BeginMatch(HttpClient.singleton.Session.UserId, HttpClient.singleton.Session.Nickname, PROFESSION, role, 
                BattleRoomAgent.singleton.Config.Model, true, 0, 0);
        }

        private void OnMatchFailed()
        {
            // The play button is re-enabled before the alert opens. The alert's callback does
            // nothing, so OK only closes it.
            OnMatchDone();
            Assets.Target.App.Game.Modules.AlertModule alertModule = Module.FindModule<Assets.Target.App.Game.Modules.AlertModule>();
            if (alertModule != null)
            {
                alertModule.SetButtonText(Assets.Target.App.Game.Modules.AlertModule.AlertButton.Positive, "OK");
                Action<Assets.Target.App.Game.Modules.AlertModule.AlertButton> callback = (Assets.Target.App.Game.Modules.AlertModule.AlertButton button)
                    =>
                {

                };
                alertModule.ShowAlert("Match failed!", callback);
            }
        }

        /// <summary>
        /// Used both by MatchModule as its done callback and by the failure path here.
        /// </summary>
        private void OnMatchDone()
        {
            m_targetWindow.SetPlayButtonEnable(true);
        }

    }
}
