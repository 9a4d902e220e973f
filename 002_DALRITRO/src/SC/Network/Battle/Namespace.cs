// A namespace the battle modules import without using a type from it; it need only exist.
namespace SC.Network.Battle
{
    internal static class NamespaceMarker { }
}
