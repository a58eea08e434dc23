/*
 * Serializable container for three integer graphics settings: resolution, texture and overall
 * quality.
 */
using UnityEngine;

[System.Serializable]
public class GraphicProfile
{
    public int resolutionIndex;
    public int TextureQuality;
    public int gameQuality;
}
