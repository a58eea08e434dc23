using System;
using System.Collections.Generic;

/// <summary>
/// An animator state played by a vault or climb, with its match segments in time order.
/// </summary>
[Serializable]
public class MatchMotion
{
    public string AnimName;
    // The normalized time the state starts at when it follows another motion of a Mixed move.
    public float startOffset;
    public List<MatchRoot> matchRoot;
}
