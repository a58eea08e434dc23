// Stand-in for the AlmostEngine.Screenshot namespace: src only names it in a using line
// (CoverAbility) and calls nothing from it; this marker makes the namespace exist.
namespace AlmostEngine.Screenshot
{
    internal static class NamespaceMarker { }
}
