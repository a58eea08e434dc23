// Stand-in for the RotaryHeart.Lib.SerializableDictionary namespace: src only names it in a using
// line (IAPPage) and calls nothing from it; this marker makes the namespace exist.
namespace RotaryHeart.Lib.SerializableDictionary
{
    internal static class NamespaceMarker { }
}
