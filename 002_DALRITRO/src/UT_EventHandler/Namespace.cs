// A namespace TutorialInGameWindow imports without using a type from it; it need only exist.
namespace UT_EventHandler
{
    internal static class NamespaceMarker { }
}
