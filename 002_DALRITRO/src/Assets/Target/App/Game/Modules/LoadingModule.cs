using Assets.Target.App.Game.Controllors;
using Assets.Target.App.Game.Utils;
using Assets.Target.App.Game.Windows;
using DALRITRO.PluginSetup;
using SC.Network.Http;
using UnityEngine;
using UT_Core;
using UT_Modules;
using UT_Utility;

namespace Assets.Target.App.Game.Modules
{
    /// <summary>
    /// The loading screen: shows the bundle preloading's progress and the version, and logs the
    /// user in (its window starts the login when shown). A failed login shows the window's login
    /// buttons: the normal one tries again, the test one opens the test login screen.
    /// </summary>
    [Window(typeof(LoadingWindow), true)]
    public class LoadingModule : Module
    {
        public const string LOGIN_COMMAND = "login";

        protected LoadingWindow mWindow;

        protected override void OnLoad()
        {
            base.OnLoad();
            mWindow = m_window as LoadingWindow;
            mWindow.SetVersion(Application.version);

            AssetBundlePreloader preloader = AssetBundlePreloader.singleton;
            preloader.AssetBundleLoadedEvent += onAssetBundleLoaded;
            preloader.BeginLoad();
            updateProgress(preloader);
        }

        protected override void OnUnload()
        {
            AssetBundlePreloader.singleton.AssetBundleLoadedEvent -= onAssetBundleLoaded;
            mWindow = null;
            base.OnUnload();
        }

        /// <summary>
        /// Logs in with the session's token, or with the one kept on the device when the session
        /// has none; the answer fills the session.
        /// </summary>
        public void doLogin()
        {
            mWindow.setLoginButtonsEnable(false);
            HttpCommand command = new HttpCommand();
            command.Name = LOGIN_COMMAND;
            string token = HttpClient.singleton.Session.UserToken;
            command.Params["token"] = string.IsNullOrEmpty(token) ? PlayerPrefsHelper.UserToken : token;
            command.OnResponse = onLoginResponse;
            HttpClient.singleton.SendCommand(command);
        }

        /// <summary>
        /// Opens the test login screen, where the token is the typed player name.
        /// </summary>
        public void doTestLogin()
        {
            RegisterModule<UserLoginModule>(true);
        }

        protected void onLoginResponse(HttpResponse response)
        {
            // The screen may have gone while the request was out.
            if (mWindow == null)
                return;
            if (response.IsHttpError || response.Data.HasField("code"))
            {
                TDebug.LogWarning("Login failed: {0}", response.IsHttpError ? response.ErrorMessage : "server code " + response.Data["code"].ValueAsString());
                mWindow.setLoginButtonsEnable(true);
                return;
            }

            HttpSession session = HttpClient.singleton.Session;
            LoginController.HandleUserLogin(session, response.Data);
            PlayerPrefsHelper.UserToken = session.UserToken;
            TDebug.Log("Logged in: user {0} \"{1}\" (token {2})", session.UserId, session.Nickname, session.UserToken);

            // The plug-ins need the user's token.
            PluginManager.Instance.Context.Session[PlugInContext.SessionKey.UserToken] = session.UserToken;
            PluginManager.Instance.Setup();
            TDebug.Log("Plug-ins set up for {0}", session.UserToken);

            enterGame();
        }

        /// <summary>
        /// Where the game goes on after the login: the tutorial, which unregisters this screen
        /// when its first stage is ready, or, when TutorialModule.Begin skips it (a user past the
        /// tutorial, or SimpleMode), the lobby in place of this screen.
        /// </summary>
        protected void enterGame()
        {
            TutorialModule tutorial = RegisterModule<TutorialModule>(true);
            tutorial.Begin(() =>
            {
                UnRegisterModule<TutorialModule>();
                UnRegisterModule<LoadingModule>();
                RegisterModule<GameLobbyModule>(true);
            });
        }

        protected void onAssetBundleLoaded(AssetBundlePreloader preloader, ManifestType type, string bundleName)
        {
            updateProgress(preloader);
        }

        protected void updateProgress(AssetBundlePreloader preloader)
        {
            if (mWindow != null)
                mWindow.SetProgressValue(preloader.Count > 0 ? (float)preloader.LoadedCount / preloader.Count : 1f);
        }
    }
}
