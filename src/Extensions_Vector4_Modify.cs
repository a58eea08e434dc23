/*
 * Extension methods that return a new Vector4 with one component replaced; the struct is passed by
 * value, so the source is unchanged.
 */
using UnityEngine;

public static class Extensions_Vector4_Modify
{
    public static Vector4 WithX(this Vector4 v, float xValue) => new Vector4(xValue, v.y, v.z, v.w);
    public static Vector4 WithY(this Vector4 v, float yValue) => new Vector4(v.x, yValue, v.z, v.w);
    public static Vector4 WithZ(this Vector4 v, float zValue) => new Vector4(v.x, v.y, zValue, v.w);
    public static Vector4 WithW(this Vector4 v, float wValue) => new Vector4(v.x, v.y, v.z, wValue);

}
