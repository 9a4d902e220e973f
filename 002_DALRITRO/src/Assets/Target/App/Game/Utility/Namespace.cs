// A namespace OverWindow imports without using a type from it; it need only exist.
namespace Assets.Target.App.Game.Utility
{
    internal static class NamespaceMarker { }
}
