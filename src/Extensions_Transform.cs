/*
 * Casts a Transform to RectTransform; the result is null for a plain Transform.
 */
using UnityEngine;
public static class Extensions_Transform {
    public static RectTransform rectTransform(this Transform t) {
        return t as RectTransform;
    }
}
