/*
 * Holds a throw animation's settings and measures, on the ground plane, how far a throw direction
 * turns from a facing direction.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimationHashData
{
    public string animationName;

    [HideInInspector]
    public string animationHash;
}

[Serializable]
public partial class ThrowAnimation
{
    public AnimationHashData animationHashData;
    public float throwTime = 0.4f;

    public float yaw = 60;

    /// <summary>
    /// Compares XZ-flattened vectors in degrees. Example: with yaw 60, an angle of 30 returns 30,
    /// but 75 returns 100.
    /// </summary>
    public float getRelativeDirection(Vector3 throwDirection)
    {
        Vector3 fwd = new Vector3(direction.x, 0f, direction.z);

        if (fwd == Vector3.zero)
            fwd = Vector3.forward;

        Vector3 flatThrowDirection = new Vector3(throwDirection.x, 0f, throwDirection.z);

        float angle = Vector3.Angle(flatThrowDirection, fwd);
        if(angle > yaw)
        {
            return 100;
        }
        return angle;
    }

    public class ThrowData
    {
        public int animationHash;
        public float throwTime;
    }
}
