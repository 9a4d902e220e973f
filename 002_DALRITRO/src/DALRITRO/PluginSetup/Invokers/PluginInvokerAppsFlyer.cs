namespace DALRITRO.PluginSetup.Invokers {
    /// <summary>
    /// The AppsFlyer invoker. Nothing in the game says what it would set up, so it adds nothing
    /// to its base.
    /// </summary>
    internal class PluginInvokerAppsFlyer : PluginInvoker {
    }
}
