/*
 * Test login form: OnShow fills the mode and player-name fields from RoomManager and the session
 * token. OK writes both back, uses a non-empty name as the token, sets the battle room model,
 * unregisters this module and then asks LoadingModule to log in.
 */
using Assets.Target.App.Basic;
using Assets.Target.App.Game.Modules;
using Chameleon_CS;
using SC.Network;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Action;
using UT_Core;
using UT_Data;
using UT_Modules;

namespace UT_Windows {
    public class UserLoginWindow : Window{

        public UserLoginWindow() {

        }

        protected override void OnInitialize() {
            base.OnInitialize();

            AttachButton("btn_ok", OnClick_btn_ok);
        }

        protected override void OnFinalize() {
            base.OnFinalize();
        }

        protected override void OnShow() {
            SetInputField("input_model", RoomManager.Model.ToString());
            SetInputField("input_playerName", Singleton<HttpClient>.singleton.Session.UserToken);
        }

        private void OnClick_btn_ok(Button button, params object[] args) {
            int model;
            // A non-numeric entry leaves model at 0, which the check below turns into battle model
            // 10.
            int.TryParse(GetInputField("input_model"), out model);
            RoomManager.Model = model;
            RoomManager.PlayerName = GetInputField("input_playerName");

            // 方便测试，token就用输入的玩家名称构成
            if(!string.IsNullOrEmpty(RoomManager.PlayerName)) {
                Singleton<HttpClient>.singleton.Session.UserToken = RoomManager.PlayerName;
            }

            // Zero or negative values fall back to 10, while RoomManager.Model itself keeps the
            // entered value.
            if (RoomManager.Model <= 0)
            {
                Singleton<BattleRoomAgent>.singleton.Config.Model = 10;
            }
            else
            {
                Singleton<BattleRoomAgent>.singleton.Config.Model = RoomManager.Model;
            }

            // 卸载模块
            Module.UnRegisterModule<UserLoginModule>();

            // Looked up after the login module is unregistered; when no LoadingModule is
            // registered, no login starts.
            LoadingModule loadingModule = Module.FindModule<LoadingModule>();
            if (loadingModule != null) {
                loadingModule.doLogin();
            }
        }
    }
}
