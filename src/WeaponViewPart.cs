/*
 * Inspector setup for one weapon part: its type, stats, model or camo material, icon, and unlock
 * level and cost. The attributes show the GameObject and stats only for non-camo parts and the
 * material only for camo.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

/// <summary>
/// Save
/// </summary>
[Serializable]
public class WeaponViewPart
{
    [Space(15)] public WeaponPartType partType;
    [ShowIf("NotCamo", true)] public WeaponStat statsUpdater;

    [Space(5)] public PartView partView;
    [ShowIf("NotCamo", true)] public GameObject gameObject;
    [ShowIf("isCamo", true)] public Material material;
    public Sprite icon;
    [Header("Cost")]
    public int WeaponLevel;
    public int Cost;

    public  bool isCamo()
    {
        return partType == WeaponPartType.Camo;
    }
    public bool NotCamo()
    {
        return partType != WeaponPartType.Camo;
    }
    public bool isMuzzle()
    {
        return partType == WeaponPartType.Muzzle;
    }
    public bool isSight()
    {
        return partType == WeaponPartType.Sight;
    }
    public bool isGrip()
    {
        return partType == WeaponPartType.Grip;
    }
    /// <summary>
    /// The name comes from partView, whose own partType is set separately from this class's
    /// partType, so the two can disagree.
    /// </summary>
    public string getName()
    {
        return partView.Name;
    }
    public WeaponViewPartTitleData toTitleData()
    {
        WeaponViewPartTitleData data = new WeaponViewPartTitleData();
        data.Cost = Cost;
        data.Name = partView.Name;
        data.WeaponLevel = WeaponLevel;
        return data;
    }
}
