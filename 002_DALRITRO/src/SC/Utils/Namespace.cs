// A namespace BattleControllerModule imports without using a type from it; it need only exist.
namespace SC.Utils
{
    internal static class NamespaceMarker { }
}
