namespace DALRITRO.PluginSetup.Config {
    /// <summary>
    /// Keys of the outside services the invokers set up. The services are not here, so the keys
    /// are empty: an empty Bugly ID keeps Bugly from starting.
    /// </summary>
    public static class PluginConfig {
        public const string BUGLY_RELEASE_IOS_APPID = "";
        public const string BUGLY_DEBUG_ANDROID_APPID = "";
        public const string BUGLY_RELEASE_ANDROID_APPID = "";

        public const string FACEBOOK_APP_ID = "";

        public const string HELPSHIFT_API_KEY = "";
        public const string HELPSHIFT_DOMAIN_NAME = "";
        public const string HELPSHIFT_APP_ID = "";
    }
}
