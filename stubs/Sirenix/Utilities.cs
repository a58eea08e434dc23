// Stand-in for the Sirenix.Utilities namespace: src only names it in using lines and calls none of
// its extension methods; this marker makes the namespace exist.
namespace Sirenix.Utilities
{
    internal static class NamespaceMarker { }
}
