/*
 * Turns a float into an int or into a vector whose components all equal it.
 */
using UnityEngine;
public static class Extensions_Float_Conversions {
    public static int ToInt(this float f) {
        // The cast truncates toward zero, so -2.7f becomes -2.
        return (int)f;
    }
    
    public static Vector2 ToVector2(this float i) {
        return new Vector2(i, i);
    }
    public static Vector3 ToVector3(this float i) {
        return new Vector3(i, i, i);
    }
    public static Vector4 ToVector4(this float i) {
        return new Vector4(i, i, i, i);
    }
}
