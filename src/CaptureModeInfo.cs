/*
 * Serializable inspector data for capture points: a scene object with its HUD entry, icons, owning
 * team, range sensor and an ownership value starting at 100, plus a small owned, owner and percent
 * record.
 */
using UnityEngine;

[System.Serializable]
public class CapturePoint
{
    public GameObject captureTransform;
    [HideInInspector]
    public bl_HudInfo hud_info;

    public string CaptureName;

    public Texture2D Icon;
    public Texture2D Arrow;
    public Unbounded.Team owner;

    

    public SensorToolkit.RangeSensor rangeSensor;

    public int ownerShip = 100;
}

[System.Serializable]
public class CapturePointData
{
    public bool owned;
    public Unbounded.Team owner;
    public float ownerShipPercent;

}
