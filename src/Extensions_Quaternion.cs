/*
 * Builds new quaternions from an existing one by replacing or adding to a single raw component, or
 * by adding two quaternions component-wise. The x, y, z and w fields are set directly rather than
 * as Euler angles, and the constructor does not normalize, so results may no longer be unit
 * rotations.
 */
using UnityEngine;
public static class Extensions_Quaternion {
    public static Quaternion WithX(this Quaternion q, float xValue) {
        return new Quaternion(xValue, q.y, q.z, q.w);
    }
    public static Quaternion WithY(this Quaternion q, float yValue) {
        return new Quaternion(q.x, yValue, q.z, q.w);
    }
    public static Quaternion WithZ(this Quaternion q, float zValue) {
        return new Quaternion(q.x, q.y, zValue, q.w);
    }
    public static Quaternion WithW(this Quaternion q, float wValue) {
        return new Quaternion(q.x, q.y, q.z, wValue);
    }

    public static Quaternion Incr(this Quaternion q, Quaternion Value) {
        // Component-wise sum: (0,0,0,1) plus (0,0,0,1) gives (0,0,0,2).
        return new Quaternion(q.x + Value.x, q.y + Value.y, q.z + Value.z, q.w + Value.w);
    }
    public static Quaternion IncrX(this Quaternion q, float xValue) {
        return new Quaternion(q.x + xValue, q.y, q.z, q.w);
    }
    public static Quaternion IncrY(this Quaternion q, float yValue) {
        return new Quaternion(q.x, q.y + yValue, q.z, q.w);
    }
    public static Quaternion IncrZ(this Quaternion q, float zValue) {
        return new Quaternion(q.x, q.y, q.z + zValue, q.w);
    }
    public static Quaternion IncrW(this Quaternion q, float wValue) {
        return new Quaternion(q.x, q.y, q.z, q.w + wValue);
    }
}
