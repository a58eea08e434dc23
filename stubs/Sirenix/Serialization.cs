// Stand-in for the Sirenix.Serialization namespace: src only names it in using lines and calls
// nothing from it; this marker makes the namespace exist.
namespace Sirenix.Serialization
{
    internal static class NamespaceMarker { }
}
