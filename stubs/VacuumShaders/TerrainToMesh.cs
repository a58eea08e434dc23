// Stand-in for the VacuumShaders.TerrainToMesh namespace: src only names it in a using line
// (PlayerController) and calls nothing from it; this marker makes the namespace exist.
namespace VacuumShaders.TerrainToMesh
{
    internal static class NamespaceMarker { }
}
