// A namespace BattlePlaybackModule imports without using a type from it; it need only exist.
namespace chameleon.sync.controllers.game.system
{
    internal static class NamespaceMarker { }
}
