// Stand-in for the Steamworks namespace: src only names it in a using line (PhotonNetworkManager) and
// calls nothing from it, so Steam is never initialised; this marker makes the namespace exist.
namespace Steamworks
{
    internal static class NamespaceMarker { }
}
