// A namespace RankModule and OverModule import without using a type from it; it need only exist.
namespace UT_Core.Entities
{
    internal static class NamespaceMarker { }
}
