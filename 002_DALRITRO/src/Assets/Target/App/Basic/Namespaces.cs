// A namespace the game imports (UserLoginWindow) without using a type from it; it need only exist.
namespace Assets.Target.App.Basic
{
    internal static class NamespaceMarker { }
}
