// Stand-in for the CjLib namespace (debug-drawing helpers): src only names it in using lines and
// calls nothing from it; this marker makes the namespace exist.
namespace CjLib
{
    internal static class NamespaceMarker { }
}
