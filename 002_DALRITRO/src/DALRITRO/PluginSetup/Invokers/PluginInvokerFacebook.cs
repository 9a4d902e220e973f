/*
 * Starts the Facebook SDK once per invoker instance with the configured app ID and the en_US
 * locale; later Setup calls only run the base Setup.
 */
using Facebook.Unity;
using DALRITRO.PluginSetup.Config;
using UnityEngine;

namespace DALRITRO.PluginSetup.Invokers {
    internal class PluginInvokerFacebook:PluginInvoker {
        private bool mIsInitialized = false;
        public override void Setup(PlugInContext context) {
            base.Setup(context);
            if(mIsInitialized) return;
            FB.Init(
                    PluginConfig.FACEBOOK_APP_ID, 
                    null,
                    true,
                    true,
                    true,
                    false, 
                    true, 
                    null, 
                    "en_US", 
                    null, 
                    null
                );
            // Set after FB.Init, so a second Setup never calls FB.Init again.
            mIsInitialized = true;
        }
    }
}
