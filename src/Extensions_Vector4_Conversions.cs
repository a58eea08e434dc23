/*
 * Extension methods that pick components of a Vector4 to build a Vector3 or Vector2, keeping the
 * picked components in their original order.
 */
using UnityEngine;

public static class Extensions_Vector4_Conversions
{
    /// <summary>
    /// All four ways to drop one component are covered.
    /// </summary>
    public static Vector3 XYZ(this Vector4 v) => new Vector3(v.x, v.y, v.z);
    public static Vector3 YZW(this Vector4 v) => new Vector3(v.y, v.z, v.w);
    public static Vector3 XYW(this Vector4 v) => new Vector3(v.x, v.y, v.w);
    public static Vector3 XZW(this Vector4 v) => new Vector3(v.x, v.z, v.w);

    /// <summary>
    /// The Vector2 forms cover all six component pairs.
    /// </summary>
    public static Vector2 XY(this Vector4 v) => new Vector2(v.x, v.y);
    public static Vector2 YZ(this Vector4 v) => new Vector2(v.y, v.z);
    public static Vector2 XZ(this Vector4 v) => new Vector2(v.x, v.z);
    public static Vector2 XW(this Vector4 v) => new Vector2(v.x, v.w);
    public static Vector2 YW(this Vector4 v) => new Vector2(v.y, v.w);
    public static Vector2 ZW(this Vector4 v) => new Vector2(v.z, v.w);

}
