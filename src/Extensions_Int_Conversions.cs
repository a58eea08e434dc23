/*
 * Turns an int into uniform vectors or a bool.
 */
using UnityEngine;
public static class Extensions_Int_Conversions {
    public static Vector2 ToVector2(this int i) {
        return new Vector2(i, i);
    }
    public static Vector3 ToVector3(this int i) {
        return new Vector3(i, i, i);
    }
    public static Vector4 ToVector4(this int i) {
        return new Vector4(i, i, i, i);
    }

    public static bool ToBool(this int i) {
        // Only 1 maps to true, so 2 or -1 give false.
        return i == 1;
    }
}
