// A namespace the game imports (UserLoginWindow) without using a type from it; it need only exist.
namespace Chameleon_CS
{
    internal static class NamespaceMarker { }
}
