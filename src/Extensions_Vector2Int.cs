/*
 * Gives a Vector2Int with each component replaced by its absolute value.
 */
using UnityEngine;
public static class Extensions_Vector2Int {
    public static Vector2Int AbsAll(this Vector2Int v) {
        return new Vector2Int(Mathf.Abs(v.x), Mathf.Abs(v.y));
    }
}
