// A namespace BattlePlaybackModule imports without using a type from it; it need only exist.
namespace Assets.Target.App.Game.DebugTools
{
    internal static class NamespaceMarker { }
}
