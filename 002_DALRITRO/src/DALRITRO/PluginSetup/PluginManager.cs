/*
 * Runs third-party plugin startup. A lazily built singleton registers four invokers, and Setup
 * runs each of them in order against one shared PlugInContext. Callers fill the context's session,
 * such as the user token, before Setup, because invokers read it there.
 */
using DALRITRO.PluginSetup.Invokers;
using System.Collections.Generic;

namespace DALRITRO.PluginSetup {
    public class PlugInContext {
        public enum SessionKey {
            UserToken = 0
        }

        public Dictionary<SessionKey, string> mSession = new Dictionary<SessionKey, string>();
        /// <summary>
        /// Same dictionary as mSession, so writes through either one are seen by every invoker.
        /// </summary>
        public Dictionary<SessionKey, string> Session { get { return mSession; } }
    }

    public class PluginInvoker {
        public virtual void Setup(PlugInContext context) {}
    }

    public class PluginManager {
        private static PluginManager sInstance;

        public List<PluginInvoker> mInvokers = new List<PluginInvoker>();
        private PlugInContext mContext = new PlugInContext();

        public static PluginManager Instance {
            get {
                if (sInstance == null) {
                    sInstance = new PluginManager();
                    sInstance.onInitialize();
                }

                return sInstance;
            }
        }

        public PlugInContext Context { get { return mContext; } }

        private void onInitialize() {
            // Order here is the order Setup runs them: Bugly, Helpshift, Facebook, then AppsFlyer.
            mInvokers.Add(new PluginInvokerBugly());
            mInvokers.Add(new PluginInvokerHelpshift());
            mInvokers.Add(new PluginInvokerFacebook());
            mInvokers.Add(new PluginInvokerAppsFlyer());
        }

        public void Setup() {
            foreach (PluginInvoker invoker in mInvokers) {
                invoker.Setup(mContext);
            }
        }
    }
}
