/*
 * Stores one weapon part choice as a type plus a name picked from a dropdown, and the inspector
 * shows only the name field that matches partType. Name reads the field for the current type, so
 * names left in the other fields are ignored.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class PartView
{
    /// <summary>
    /// These static arrays feed the ValueDropdown attributes below, which look them up by field
    /// name.
    /// </summary>
    public static string[] CamoList = WeaponPartList.CamoList;
    public static string[] MuzzleList = WeaponPartList.MuzzleList;
    public static string[] SightList = WeaponPartList.SightList;
    public static string[] GripList = WeaponPartList.GripList;


    [Space(10)]
    public WeaponPartType partType;

    [ShowIf("isCamo", true)]
    [ValueDropdown("CamoList")] public string camoName;

    [ValueDropdown("MuzzleList")] [ShowIf("isMuzzle", true)] public string muzzleName;

    [ShowIf("isSight", true)]
    [ValueDropdown("SightList")] public string sightName;

    [ValueDropdown("GripList")] [ShowIf("isGrip", true)]
    public string gripName;


    public string Name
    {
        get
        {
            switch (partType)
            {
                case WeaponPartType.Camo:
                    return camoName;
                case WeaponPartType.Muzzle:
                    return muzzleName;
                case WeaponPartType.Sight:
                    return sightName;
                case WeaponPartType.Grip:
                    return gripName;
            }

            // Any part type other than the four handled above yields the literal "None".
            return "None";
        }
    }
    public bool isCamo()
    {
        return partType == WeaponPartType.Camo;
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
}
