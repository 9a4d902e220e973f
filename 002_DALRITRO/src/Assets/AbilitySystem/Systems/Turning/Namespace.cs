// A namespace AIPlayerController imports without using a type from it; it need only exist.
namespace Assets.AbilitySystem.Systems.Turning
{
    internal static class NamespaceMarker { }
}
