// A namespace BattleControllerModule imports without using a type from it; it need only exist.
namespace UT_CoreExtension
{
    internal static class NamespaceMarker { }
}
