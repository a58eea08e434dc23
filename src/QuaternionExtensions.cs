/*
 * Compares two quaternions component by component with exact float equality, so q and -q, which
 * give the same rotation, count as different.
 */
using UnityEngine;

public static class QuaternionExtensions
{
    public static bool IsSame(this Quaternion q, Quaternion quat)
    {
        if (q.x != quat.x)
        {
            return false;
        }
        if (q.y != quat.y)
        {
            return false;
        }
        if (q.z != quat.z)
        {
            return false;
        }
        if (q.w != quat.w)
        {
            return false;
        }
        return true;
    }
}
