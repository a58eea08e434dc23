/*
 * Reports whether any alpha key of a gradient is below full opacity.
 */
using UnityEngine;
public static class Extensions_Gradient {
    public static bool HasAlpha(this Gradient gradient) {
        foreach (GradientAlphaKey key in gradient.alphaKeys) {
            if (key.alpha < 1) return true;
        }
        return false;
    }
}
