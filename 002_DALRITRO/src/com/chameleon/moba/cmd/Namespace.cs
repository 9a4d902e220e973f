// A namespace BatllePrepareModule imports without using a type from it; it need only exist.
namespace com.chameleon.moba.cmd
{
    internal static class NamespaceMarker { }
}
