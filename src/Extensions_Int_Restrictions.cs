/*
 * Bounds an int from below, above or both through Mathf.
 */
using UnityEngine;
public static class Extensions_Int_Restrictions {
    public static int ZeroIfLess(this int i) {
        // Min(i, 0) is a lower bound, so -4 becomes 0 and 4 stays.
        return Min(i, 0);
    }
    public static int ZeroIfMore(this int i) {
        return Max(i, 0);
    }

    public static int Clamp(this int i, int min, int max) {
        return Mathf.Clamp(i, min, max);
    }
    public static int Min(this int i, int min) {
        return Mathf.Max(i, min);
    }
    public static int Max(this int i, int max) {
        return Mathf.Min(i, max);
    }
}
