/*
 * Initializes the Helpshift helper once per invoker with the configured key, domain and app ID
 * plus the session's user token, which must already be in the session or the indexer throws.
 */
using Assets.Target.App.Game.Actor;
using Assets.Target.App.Game.Events;
using Assets.Target.App.Game.Utils;
using DALRITRO.PluginSetup.Config;

namespace DALRITRO.PluginSetup.Invokers {
    internal class PluginInvokerHelpshift  : PluginInvoker {
        private bool mIsInitialized = false;

        public override void Setup(PlugInContext context) {
            base.Setup(context);
            if (mIsInitialized) return;
            HelpShiftHelper.Instance.Init(PluginConfig.HELPSHIFT_API_KEY, PluginConfig.HELPSHIFT_DOMAIN_NAME, PluginConfig.HELPSHIFT_APP_ID, context.Session[PlugInContext.SessionKey.UserToken]);
            mIsInitialized = true;
        }
    }
}
