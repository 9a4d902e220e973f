using System;
using UnityEngine;
using UT_Core;
using UT_Data;
using UT_Utility;
using UT_Windows;
using SC.Network;
using SC.Network.Http;
using DALRITRO.Basic.Json;
using Assets.Target.App.Game.Controllors;
using Assets.Target.App.Game.Modules;

namespace UT_Modules
{
    /// <summary>
    /// The lobby: the user's profile and resources, the two map slots, the role switch and Fight.
    /// It asks the HTTP server for the profile ("up") and the map slots ("um"), opens the rename
    /// and rank screens, and starts a match on the chosen map ("rf", then the battle controller).
    /// </summary>
    [Window(typeof(GameLobbyWindow), true)]
    public class GameLobbyModule : Module
    {
        public const string PROFILE_COMMAND = "up";
        public const string USER_MAP_COMMAND = "um";
        public const string MATCH_COMMAND = "rf";

        private GameLobbyWindow m_targetWindow;

        public GameLobbyWindow targetWindow
        {
            get
            {
                return m_targetWindow;
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            m_targetWindow = (GameLobbyWindow)m_window;
            // The map slots hand their refresh time to the notification, which tells it with a
            // toast. Both stay registered for the rest of the game (a second call finds them).
            RegisterModule<TosatModule>(false);
            RegisterModule<LocalNotificationModule>(false);
        }

        protected override void OnUnload()
        {
            m_targetWindow = null;
            base.OnUnload();
        }

        public void ShowChangeName()
        {
            RegisterModule<ChangeNicknameModule>(true);
        }

        public void ShowRank()
        {
            RegisterModule<RankModule>(true);
        }

        /// <summary>
        /// Asks for the user's profile again (points, coins, rainbow, roles) and redraws the lobby.
        /// </summary>
        public void DoUpdateUserProfile()
        {
            HttpCommand command = new HttpCommand();
            command.Name = PROFILE_COMMAND;
            command.Params["uid"] = HttpClient.singleton.Session.UserId;
            command.OnResponse = OnProfileResponse;
            HttpClient.singleton.SendCommand(command);
        }

        private void OnProfileResponse(HttpResponse response)
        {
            if (response.IsHttpError || response.Data.HasField("code"))
            {
                TDebug.LogWarning("Profile not updated: {0}", response.IsHttpError ? response.ErrorMessage : response.Data["code"].ValueAsString());
                return;
            }
            HttpSession session = HttpClient.singleton.Session;
            // The profile has the login's form; the map slots are kept.
            HttpSession.UserMap[] maps = session.UserMaps;
            LoginController.HandleUserLogin(session, response.Data);
            session.UserMaps = maps;
            if (m_targetWindow != null)
            {
                m_targetWindow.RefreshUI();
            }
        }

        /// <summary>
        /// Asks for the map slots: {maps:[{pos, mapid, score, max_score, end_time}]}. The answer
        /// fills Session.UserMaps, then onResponse runs; it does not run on a failure.
        /// </summary>
        public void DoRequestUserMap(Action onResponse)
        {
            HttpCommand command = new HttpCommand();
            command.Name = USER_MAP_COMMAND;
            command.Params["uid"] = HttpClient.singleton.Session.UserId;
            command.OnResponse = (response) =>
            {
                if (response.IsHttpError || response.Data.HasField("code"))
                {
                    TDebug.LogWarning("Map slots not updated: {0}", response.IsHttpError ? response.ErrorMessage : response.Data["code"].ValueAsString());
                    return;
                }
                JSONObject list = response.Data["maps"];
                int count = list != null ? list.Count : 0;
                HttpSession.UserMap[] maps = new HttpSession.UserMap[count];
                for (int i = 0; i < count; ++i)
                {
                    JSONObject item = list[i];
                    HttpSession.UserMap map = new HttpSession.UserMap();
                    map.Pos = (int)item["pos"].ValueAsLong();
                    map.Mapid = (int)item["mapid"].ValueAsLong();
                    map.Score = item["score"].ValueAsFloat();
                    map.MaxScore = item["max_score"].ValueAsFloat();
                    map.EndTime = item["end_time"].ValueAsLong();
                    maps[i] = map;
                }
                HttpClient.singleton.Session.UserMaps = maps;
                // The lobby may have gone while the request was out.
                if (m_targetWindow != null && onResponse != null)
                {
                    onResponse();
                }
            };
            HttpClient.singleton.SendCommand(command);
        }

        /// <summary>
        /// The room of a map id and the scene config prefab (with its BlockerBehavior) of its scene.
        /// </summary>
        public void GetMapData(int mapid, out DRoom room, out GameObject go)
        {
            room = DRoom.GetRoom(mapid);
            go = room != null ? Scene.getSceneConfigBySceneId(room.sceneName) : null;
        }

        /// <summary>
        /// Fight: asks the server for a battle server ("rf"), shows the match screen, then joins
        /// with the chosen role and map slot. The Fight button comes back when the match screen
        /// goes.
        /// </summary>
        public void DoMatch()
        {
            HttpCommand command = new HttpCommand();
            command.Name = MATCH_COMMAND;
            command.Params["model"] = BattleRoomAgent.singleton.Config.Model;
            command.Params["uid"] = HttpClient.singleton.Session.UserId;
            command.Params["pos"] = m_targetWindow.layerMatchMap.ChoosePosId;
            command.Params["mapid"] = m_targetWindow.layerMatchMap.ChooseMapId;
            command.OnResponse = OnMatchResponse;
            HttpClient.singleton.SendCommand(command);

            MatchModule matchModule = RegisterModule<MatchModule>(false);
            matchModule.SetTitle("Connecting");
            matchModule.SetMatchDoneCallback(OnMatchDone);
        }

        private void OnMatchResponse(HttpResponse response)
        {
            if (m_targetWindow == null)
            {
                return;
            }
            JSONObject server = response.IsHttpError ? null : response.Data["serverInfo"];
            if (server == null || !server.IsObject)
            {
                TDebug.LogError("Cannot join room: {0}", response.IsHttpError ? response.ErrorMessage : "no server");
                OnMatchFailed();
                return;
            }
            ConnectionConfig connection = BattleRoomAgent.singleton.Config.ConnectionConfig;
            connection.Host = server["ip"].ValueAsString();
            connection.Port = (int)server["port"].ValueAsLong();
            connection.Zone = server["zone"].ValueAsString();

            GameLobbyWindow.LayerMatchMap layer = m_targetWindow.layerMatchMap;
            HttpSession session = HttpClient.singleton.Session;
            HttpSession.UserRole role = session.GetUserRole(layer.Profession);
            BattleControllerModule battle = RegisterModule<BattleControllerModule>(false);
            battle.BeginMatch(session.UserId, session.Nickname, layer.Profession, role != null ? role.Id : 0,
                BattleRoomAgent.singleton.Config.Model, false, layer.ChoosePosId, layer.ChooseMapId);
        }

        private void OnMatchFailed()
        {
            UnRegisterModule<MatchModule>();
            AlertModule alert = FindModule<AlertModule>();
            if (alert != null)
            {
                alert.SetButtonText(AlertModule.AlertButton.Positive, "OK");
                alert.ShowAlert("Match failed!", null);
            }
        }

        private void OnMatchDone()
        {
            if (m_targetWindow != null)
            {
                m_targetWindow.layerMatchMap.SetFightButtonEnable(true);
            }
        }
    }
}
