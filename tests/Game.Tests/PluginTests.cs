using DALRITRO.PluginSetup;
using DALRITRO.PluginSetup.Config;
using Facebook.Unity;
using Helpshift;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PluginTests : WorldTest
    {
        // The setup runs once (a login may have run it already, with its own token): each
        // stand-in holds what its invoker gave it for the platform here, a desktop player.
        [Fact]
        public void SetupWithTokenReachesEachPluginForThePlatform()
        {
            PlugInContext context = PluginManager.Instance.Context;
            if (!context.Session.ContainsKey(PlugInContext.SessionKey.UserToken))
                context.Session[PlugInContext.SessionKey.UserToken] = "bob";
            string token = context.Session[PlugInContext.SessionKey.UserToken];
            Assert.Equal(RuntimePlatform.LinuxPlayer, Application.platform);

            PluginManager.Instance.Setup();

            // Bugly starts only on iOS and Android: here it is only told the build's debug mode.
            Assert.Equal(Debug.isDebugBuild, BuglyAgent.DebugMode);
            Assert.Null(BuglyAgent.AppId);
            Assert.True(FB.IsInitialized);
            Assert.Equal(PluginConfig.FACEBOOK_APP_ID, FB.AppId);
            Assert.Equal("en_US", FB.Locale);
            Assert.True(HelpshiftSdk.GetInstance().IsInstalled);
            Assert.Equal(PluginConfig.HELPSHIFT_DOMAIN_NAME, HelpshiftSdk.GetInstance().DomainName);
            Assert.Equal(token, HelpshiftSdk.GetInstance().UserIdentifier);
        }
    }
}
