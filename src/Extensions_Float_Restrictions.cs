/*
 * Bounds a float from below, above or both, returning the adjusted value.
 */
using UnityEngine;
public static class Extensions_Float_Restrictions {
    public static float ZeroIfLess(this float f) {
        if (f < 0) f = 0;
        return f;
    }
    public static float ZeroIfMore(this float f) {
        if (f > 0) f = 0;
        return f;
    }

    public static float Clamp(this float f, float min, float max) {
        return Mathf.Clamp(f, min, max);
    }
    public static float Min(this float f, float min) {
        // Raises f to at least min: 3f.Min(5) gives 5, while 7f.Min(5) stays 7.
        return Mathf.Max(f, min);
    }
    public static float Max(this float f, float max) {
        return Mathf.Min(f, max);
    }
}
