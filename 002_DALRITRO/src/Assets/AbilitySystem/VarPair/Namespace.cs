// A namespace AIPlayerController imports without using a type from it; it need only exist.
namespace Assets.AbilitySystem.VarPair
{
    internal static class NamespaceMarker { }
}
