// Namespaces the game imports (PluginInvokerHelpshift) without using a type from them; they need only exist.
namespace Assets.Target.App.Game.Actor
{
    internal static class NamespaceMarker { }
}

namespace Assets.Target.App.Game.Events
{
    internal static class NamespaceMarker { }
}
