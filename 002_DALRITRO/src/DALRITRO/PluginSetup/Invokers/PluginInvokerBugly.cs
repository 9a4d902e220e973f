/*
 * Initializes the Bugly crash reporter once per invoker instance, using an app ID picked by
 * platform and build type. Setup asks getAppID for the ID. It starts Bugly only when the debug
 * toggle is on and the ID is not empty. Otherwise nothing is started, yet the invoker is still
 * marked initialized.
 */
using Assets.Target.Common.Tools;
using Assets.Target.App.Game;
using DALRITRO.PluginSetup.Config;
using UnityEngine;

namespace DALRITRO.PluginSetup.Invokers {
    internal class PluginInvokerBugly:PluginInvoker {
        private bool mIsInitialized = false;

        /// <summary>
        /// Returns empty for iOS debug builds and for any platform other than iOS and Android,
        /// which makes Setup skip Bugly.
        /// </summary>
        private string getAppID(PlugInContext context) {
            string appID = string.Empty;
            BuglyAgent.ConfigDebugMode(Debug.isDebugBuild);
            switch (Application.platform) {
                case RuntimePlatform.IPhonePlayer:
                {
                    if (!Debug.isDebugBuild) {    // 发布版本
                        appID = PluginConfig.BUGLY_RELEASE_IOS_APPID;
                    }
                }
                    break;
                case RuntimePlatform.Android:
                {
                    if (Debug.isDebugBuild) {   // 测试版本
                        appID = PluginConfig.BUGLY_DEBUG_ANDROID_APPID;
                    } else {    // 发布版本
                        appID = PluginConfig.BUGLY_RELEASE_ANDROID_APPID;
                    }
                }
                    break;
            }

            return appID;
        }

        public override void Setup(PlugInContext context) {
            base.Setup(context);
            if (mIsInitialized) return;
            string appID = getAppID(context);
            if (DebugToggles.BuglyEnabled && !string.IsNullOrEmpty(appID)) {
                BuglyAgent.ConfigDebugMode(false);
                BuglyAgent.InitWithAppId(appID);
                BuglyAgent.EnableExceptionHandler();

                BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogException);
                // Reads the user token with the dictionary indexer, so the token must already be
                // in the session or a KeyNotFoundException is thrown.
                BuglyAgent.SetUserId(context.Session[PlugInContext.SessionKey.UserToken]);
                BuglyAgent.ConfigAutoQuitApplication(true);
            }
            mIsInitialized = true;
        }
    }
}
