using UnityEngine;

public partial class AudioManager
{
    // World position of the terrain the footstep texture is read from.
    Vector3 terrainPos;
}
