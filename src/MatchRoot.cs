using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One segment of a MatchMotion. Until the clip reaches endNormalizeTime, the target body part is
/// matched over timeRange (normalized clip times) to the vault's ledge or land point plus offset,
/// the offset taken in the player's facing at the start of the vault.
/// </summary>
[Serializable]
public class MatchRoot
{
    public enum PointType
    {
        None,
        LedgePoint,
        LandPoint
    }

    public PointType pointType;
    public AvatarTarget target = AvatarTarget.Root;
    public Vector3 offset;
    public Vector2 timeRange;
    public float endNormalizeTime;

    // Without the ground found past the obstacle, this segment is not matched and the player drops
    // once the clip passes the motion's fallTime.
    public bool needGround;

    // The character controller's state while this segment plays.
    public bool disableController;
    public bool scaleController;

    // Turns the controller on or off at given clip times during the segment, in time order.
    public bool usesColliderEvent;
    public List<ColliderEvent> colliderEvent;
    [HideInInspector]
    public int colliderEventIndex;

    /// <summary>
    /// Called as the segment starts, so its collider events run from the first again.
    /// </summary>
    public void Init()
    {
        colliderEventIndex = 0;
    }

    [Serializable]
    public class ColliderEvent
    {
        public bool enable;
        public float minTime;
    }
}
