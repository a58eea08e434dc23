using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vault or climb move: one motion (Single) or several played one after another (Mixed). Times
/// are normalized clip times, except the start times, which are seconds into the first clip.
/// </summary>
[Serializable]
public class MecMotion
{
    public enum MecType
    {
        Single,
        Mixed
    }

    public MecType mecType;
    public List<MatchMotion> matchMotions;

    // Holster the weapon for the move; otherwise only the arm is freed.
    public bool holsterWeapon;

    // With useStartRange, the start time follows how near the obstacle was found: x is the time and
    // y the nearness (0 at the end of the detector cast, 1 at the player) below which it is used;
    // nearer than both, closeStartTime. Without it, closeStartTime when moving and 0 when standing.
    public bool useStartRange;
    public Vector2 farStartTime;
    public Vector2 mediumStartTime;
    public float closeStartTime;

    // A segment that needs ground and has none drops the player after this time.
    public float fallTime;
    // After hardEndTime movement input ends the move; at endTime it ends anyway.
    public float hardEndTime;
    public float endTime;
}
