// Namespaces RankWindow imports without using a type from them; they need only exist.
namespace UT_Ani
{
    internal static class NamespaceMarker { }
}

namespace UT_Ani.SC.AllActionImpls
{
    internal static class NamespaceMarker { }
}
