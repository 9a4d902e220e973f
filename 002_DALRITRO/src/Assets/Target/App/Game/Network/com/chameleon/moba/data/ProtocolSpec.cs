/*
 * Singleton that holds one protocol config object and exposes its short-key setting as a bool,
 * which the entity writers and the reader query through useShortKey.
 */
using SC.Network;
using UT_Core;

namespace Assets.Target.App.Game.Network.com.chameleon.moba.data
{
    /// <summary>
    /// 通讯协议的范例和配置中心
    /// </summary>
	class ProtocolSpec : Singleton<ProtocolSpec>
    {
        protected global::com.chameleon.moba.entitys.ProtocolConfig mConfig = new global::com.chameleon.moba.entitys.ProtocolConfig();
        public bool UseShortKey
        {
            // The config stores the flag as an int, so any positive value reads as true, and the
            // setter always writes 1 or 0.
            get { return (mConfig.getUseshortkey() > 0); }
            set { mConfig.setUseshortkey(value ? 1 : 0); }
        }

    }
}
