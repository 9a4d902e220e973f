// A namespace AIPlayerController imports without using a type from it; it need only exist.
namespace Assets.Target.Common.Enums
{
    internal static class NamespaceMarker { }
}
