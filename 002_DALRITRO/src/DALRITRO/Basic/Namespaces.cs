// Namespaces the game imports without using a type from them; they need only exist.
namespace DALRITRO.Basic.Profiling
{
    internal static class NamespaceMarker { }
}

namespace DALRITRO.Basic.Debugger
{
    internal static class NamespaceMarker { }
}

namespace DALRITRO.Basic.Serializor
{
    internal static class NamespaceMarker { }
}
