/*
 * Four serializable wrappers, each holding one weapon part name chosen from the matching
 * WeaponPartList array through an inspector dropdown, and returning that name from ToString.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class CamoViewPart
{
    public static string[] CamoList = WeaponPartList.CamoList;
    /// <summary>
    /// The dropdown finds CamoList by its field name, so renaming the static field breaks the
    /// inspector list; the same holds for the other three classes.
    /// </summary>
    [ValueDropdown("CamoList")] public string camoName;
    public override string ToString()
    {
        return camoName;
    }
}

[Serializable]
public class MuzzleViewPart
{
    public static string[] MuzzleList = WeaponPartList.MuzzleList;
    [ValueDropdown("MuzzleList")] public string muzzleName;
    public override string ToString()
    {
        return muzzleName;
    }
}

[Serializable]
public class SightViewPart
{
    public static string[] SightList = WeaponPartList.SightList;
    [ValueDropdown("SightList")] public string sightName;
    public override string ToString()
    {
        return sightName;
    }
}

[Serializable]
public class GripViewPart
{
    public static string[] GripList = WeaponPartList.GripList;

    [ValueDropdown("GripList")] 
    public string gripName;
    public override string ToString()
    {
        return gripName;
    }
}
