// Stand-in for the UnityEngine.Advertisements.Purchasing namespace: src only names it in a using
// line and calls nothing from it; this marker makes the namespace exist.
namespace UnityEngine.Advertisements.Purchasing
{
    internal static class NamespaceMarker { }
}
