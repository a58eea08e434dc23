using UnityEngine;

/// <summary>
/// Mirror of attachment part 
/// </summary>

[System.Serializable]
public class PartPosition
{
    public Transform point;
}
