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

    public float getRelativeDirection(Vector3 d)
    {
        Vector3 fwd = new Vector3(direction.x, 0f, direction.z);

        if (fwd == Vector3.zero)
            fwd = Vector3.forward;

        Vector3 dr = new Vector3(d.x, 0f, d.z);

        float angle = Vector3.Angle(dr, fwd);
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
