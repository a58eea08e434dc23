using UnityEngine;

/// <summary>
/// Debug drawing of physics casts, made of Debug.DrawLine calls.
/// </summary>
public static class ExtDebug
{
    /// <summary>
    /// Draws a box cast: the box where it starts, the box after distance along direction, and the
    /// lines its corners sweep between the two.
    /// </summary>
    public static void DrawBoxCastBox(Vector3 origin, Vector3 halfExtents, Quaternion orientation, Vector3 direction, float distance, Color color)
    {
        Vector3[] startCorners = GetBoxCorners(origin, halfExtents, orientation);
        Vector3[] endCorners = GetBoxCorners(origin + direction.normalized * distance, halfExtents, orientation);

        DrawBox(startCorners, color);
        DrawBox(endCorners, color);

        for (int i = 0; i < 8; i++)
        {
            Debug.DrawLine(startCorners[i], endCorners[i], color);
        }
    }

    // Corner i has its x, y and z at the positive side when bit 0, 1 and 2 of i are set.
    static Vector3[] GetBoxCorners(Vector3 center, Vector3 halfExtents, Quaternion orientation)
    {
        Vector3[] corners = new Vector3[8];

        for (int i = 0; i < 8; i++)
        {
            Vector3 local = new Vector3(
                (i & 1) != 0 ? halfExtents.x : -halfExtents.x,
                (i & 2) != 0 ? halfExtents.y : -halfExtents.y,
                (i & 4) != 0 ? halfExtents.z : -halfExtents.z);

            corners[i] = center + orientation * local;
        }

        return corners;
    }

    // The twelve edges join the corners whose indices differ in one bit.
    static void DrawBox(Vector3[] corners, Color color)
    {
        for (int i = 0; i < 8; i++)
        {
            for (int bit = 1; bit < 8; bit <<= 1)
            {
                if ((i & bit) == 0)
                {
                    Debug.DrawLine(corners[i], corners[i | bit], color);
                }
            }
        }
    }
}
