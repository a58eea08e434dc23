// Stand-in for the Smooth namespace (network transform smoothing): src only names it in a using line
// (NetworkPlayer) and calls nothing from it; this marker makes the namespace exist.
namespace Smooth
{
    internal static class NamespaceMarker { }
}
