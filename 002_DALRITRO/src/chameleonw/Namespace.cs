// A namespace BattlePlaybackModule imports without using a type from it; it need only exist.
namespace chameleonw
{
    internal static class NamespaceMarker { }
}
