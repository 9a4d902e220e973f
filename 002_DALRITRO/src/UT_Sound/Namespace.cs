// A namespace RankWindow imports without using a type from it; it need only exist.
namespace UT_Sound
{
    internal static class NamespaceMarker { }
}
