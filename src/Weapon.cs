/*
 * Models a weapon's catalog values, XP, unlock state and attachment slots, and converts them into
 * network, save and title records. It also loads them back from saved part data, a string
 * dictionary or catalog data. Each WeaponPartComponent is one slot type: a list of WeaponPart
 * entries plus a selected part name. Most lookups match on that name, and "None" is the fallback
 * selection throughout. The inspector buttons on a component build its list from the
 * WeaponPartList base arrays, with a "None" entry kept first so that index 0 is the empty choice.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Weapon
{
    /// <summary>
    /// Not serialized, so a freshly loaded weapon starts locked until something assigns an id.
    /// </summary>
    [System.NonSerialized]
    public string instanceID = string.Empty;

    [Header("Weapon Info")]
    public string weaponID;
    public bool enabled;

    public int weaponXP;
    public int cost;
    public int requiredUserLevel;

    /// <summary>
    /// Has no setter. A weapon counts as unlocked exactly when instanceID holds text, so ToSaveData
    /// and getIconButtonData both follow instanceID.
    /// </summary>
    [ShowInInspector]
    public bool unlocked { get { return !string.IsNullOrEmpty(instanceID); } }

    [Space(5f)]
    public string weaponName;


    [Header("Gun Data")]
    [Space(5f)]
    public GunData gunData;     //equipped Gun (Which contains Gun Info)

    [Header("Weapon Parts")]
    [Space(5f)]
    public List<WeaponPartComponent> weaponPartsComponents;

    //these values are converted into indexes, then sent to the photon cloud
    //each player entering the room will receive these indexes, and will convert them appropriately

    public int Level { get { return UserManager.GetLevelForExperience(weaponXP); } }


    public IconButtonData getIconButtonData()
    {
        return new IconButtonData { text = weaponName, locked = !unlocked };
    }

    /// <summary>
    /// Packs each slot's selected position into one byte field per type. A slot type with no
    /// component leaves its field as the new WeaponNetworkData had it, and a later component of the
    /// same type overwrites an earlier one.
    /// </summary>
    public WeaponNetworkData getWeaponNetworkData()
    {
        WeaponNetworkData data = new WeaponNetworkData();
        for(int i = 0; i < weaponPartsComponents.Count; i++)
        {
            switch (weaponPartsComponents[i].partType)
            {
                //convert the names of the weaponpart into indexes

                case WeaponPartType.Camo:
                    // The byte cast wraps large indexes; for example, 256 would arrive as 0.
                    data.selectedCamo = (byte)weaponPartsComponents[i].getSelectedPartIndex();
                    break;

                case WeaponPartType.Muzzle:
                    data.selectedMuzzle = (byte)weaponPartsComponents[i].getSelectedPartIndex();
                    break;

                case WeaponPartType.Sight:
                    data.selectedSight = (byte)weaponPartsComponents[i].getSelectedPartIndex();
                    break;

                case WeaponPartType.Grip:
                    data.selectedGrip = (byte)weaponPartsComponents[i].getSelectedPartIndex();
                    break;

                default:
                    break;
            }
        }

        return data;
    }

    /// <summary>
    /// Returns the first component of that type, or null if the weapon has none.
    /// </summary>
    public WeaponPartComponent GetWeaponPart(WeaponPartType partType)
    {
        return weaponPartsComponents.Find((a) => a.partType == partType);
    }

    public WeaponData ToSaveData()
    {
        return new WeaponData
        {
            weaponID = weaponID,
            unlocked = unlocked,
            weaponXP = weaponXP

        };
    }

    public WeaponPartData GetPartSaveData()
    {
        return new WeaponPartData
        {
            id = weaponID,
            wep_PCSD = weaponPartsComponents.ConvertAll((parts) =>
            {
                return parts.ToSaveData();
            })
        };
    }

    public WeaponTitleData GetTitleData()
    {
        return new WeaponTitleData
        {
            weaponID = weaponID,
            weaponCost = cost,
            requiredUserLevel = requiredUserLevel,
            weaponGunData = gunData
        };
    }

    /// <summary>
    /// Applies each saved slot to the component of the same type. A saved type with no matching
    /// component makes GetWeaponPart return null, and the call then throws.
    /// </summary>
    public void LoadWeaponTitlePartData(WeaponPartData weaponPartData)
    {
        for (int i = 0; i < weaponPartData.wep_PCSD.Count; i++)
        {
            GetWeaponPart(weaponPartData.wep_PCSD[i].pT).LoadPartData(weaponPartData.wep_PCSD[i]);
        }
    }

    /// <summary>
    /// Expects the keys WeaponXP, Camo, Grip, Muzzle and Sight, plus one entry per owned part. A
    /// missing Camo, Grip, Muzzle or Sight key throws only when the weapon has that slot.
    /// </summary>
    public void InitializeParts(Dictionary<string, string> Data)
    {
        // int.Parse throws on a missing key or non-numeric text, before any part is touched.
        weaponXP = int.Parse(Data["WeaponXP"]);

        var camo_Paint = GetWeaponPart(WeaponPartType.Camo);
        if (camo_Paint != null)
        {
            camo_Paint.SelectPart(Data["Camo"]);
        }

        var wep_Grip = GetWeaponPart(WeaponPartType.Grip);
        if (wep_Grip != null)
        {
            wep_Grip.SelectPart(Data["Grip"]);
        }

        var wep_Muzzle = GetWeaponPart(WeaponPartType.Muzzle);
        if (wep_Muzzle != null)
        {
            wep_Muzzle.SelectPart(Data["Muzzle"]);
        }

        var wep_Sights = GetWeaponPart(WeaponPartType.Sight);
        if (wep_Sights != null)
        {
            wep_Sights.SelectPart(Data["Sight"]);
        }

        // Removing the fixed keys leaves only part entries for the loop below. This changes the
        // caller's dictionary.
        Data.Remove("WeaponXP");
        Data.Remove("Camo");
        Data.Remove("Grip");
        Data.Remove("Muzzle");
        Data.Remove("Sight");

        foreach(var part in Data)
        {
            try
            {
                // Each remaining entry maps a part name (key) to a slot type string (value). For
                // example, "Kobra" → "Sight" unlocks Kobra in the Sight slot. A missing slot makes
                // GetWeaponPart return null; that exception is caught and logged.
                GetWeaponPart(WeaponPartTypeConvert.ConvertType(part.Value)).Unlock(part.Key);
            }

            catch
            {
                Debug.Log(part.Key +" was not found");
            }

            
        }
    }

    public void ClearPartData()
    {
        weaponPartsComponents.ForEach((parts) =>
        {
            parts.ClearData();
        });
    }

    /// <summary>
    /// enabled becomes true only for the value 1. gunData must already exist, because its fields
    /// are overwritten in place.
    /// </summary>
    public void SetCatalogData(WeaponCatalogData data)
    {
        enabled = data.enabled == 1;
        requiredUserLevel = data.requiredUserLevel;
        gunData.accuracy = data.accuracy;
        gunData.ammoReserve = data.ammoReserve;
        gunData.capacity = data.capacity;
        // Simplifies to 60 divided by the catalog value. For example, 600 gives 1000 / (10 × 1000)
        // = 0.1.
        gunData.fireRate = 1000f / ((data.fireRate / 60f) * 1000f);
        gunData.kickAmount = data.kickAmount;
        gunData.maxSpread =data.maxSpread;
        gunData.minSpread = data.minSpread;
        gunData.pelletCount = data.pelletCount;
        gunData.range = data.range;
        gunData.reloadTime = data.reloadTime;
        gunData.seed = data.seed;
        gunData.spreadPerShot = data.spreadPerShot;
        gunData.weaponDamage = data.weaponDamage;
       
    }
}

/// <summary>
/// Every list starts with "None" at index 0. AddNew picks names by position, so the order here sets
/// the order in which parts are added.
/// </summary>
public static class WeaponPartList
{
    public static string[] MuzzleList = { "None", "Compensator", "Supressor"};  //Names of Scriptable objects. This is just the base list, so you can add custom attachments

    public static string[] CamoList = { "None",
    "ACR-Silver",
    "ACR-Gold",
    "AK47-Hash",
    "AK47-Silver",
    "AK47-Xmas",
    "AK47 Gold",
    "AK74U-Silver",
    "AK74U-Gold",
    "DESERT-Xmas",
    "DESERT-Gold",
    "G36C-Silver",
    "G36C-Gold",
    "GLOCK-Silver",
    "GLOCK-Gold",
    "KRISS-Silver",
    "KRISS-Gold",
    "UZI-Silver",
    "UZI-Gold",
    "M4-Gold",
    "Chochip",
    "Cracks",
    "Desert",
    "Hexagon",
    "Hexagon Glow",
    "Ink",
    "Leaf Spray",
    "Net 01",
    "Stripes",
    "T80s",
    "Urban",
    "W90",
    "W90K",
    "Wood"
};  //Names of Scriptable objects
    public static string[] SightList = { "None", "Kobra", "Red Dot Sight" , "Holographic Sight" , "Acog" , "Amr"};  //Names of Scriptable objects
    public static string[] GripList = {"None", "Vertical Fore Grip"};  //Names of Scriptable objects

}

/// <summary>
/// Holds one slot's parts and the name of the selected part. Selection, unlock and lookup all match
/// on WeaponPart.Name.
/// </summary>
[Serializable]
public class WeaponPartComponent
{
    public WeaponPartType partType;
    public List<WeaponPart> weaponParts;

    /// <summary>
    /// Search text for AddCustomCamo. It is shown only for Camo slots.
    /// </summary>
    [ShowIf("showAddCamo")] public string camoStart;

    


    /// <summary>
    /// Appends the base-list name whose index equals the current count, which keeps list positions
    /// aligned with WeaponPartList only while entries were added in order.
    /// </summary>
    [ButtonGroup]
    [ShowIf("showAddNew")]
    public void AddNew()    //add the next part from the base list
    {
        switch (partType)
        {
            case WeaponPartType.Camo:
                if (weaponParts.Count >= WeaponPartList.CamoList.Length)
                {
                    return;
                }

                // An empty list first receives the "None" entry and stops there, so the next call
                // starts at index 1.
                if(weaponParts.Count < 1)
                {
                    AddNone();
                    return;
                }

                // For example, with three parts already present this adds CamoList[3],
                // "AK47-Hash". Once the count reaches the list length, the check above stops
                // further additions.
                weaponParts.Add(new WeaponPart { partType = partType, camoName = WeaponPartList.CamoList[weaponParts.Count] });
                break;

            case WeaponPartType.Muzzle:
                if (weaponParts.Count >= WeaponPartList.MuzzleList.Length)
                {
                    return;
                }

                if (weaponParts.Count < 1)
                {
                    AddNone();
                    return;
                }

                weaponParts.Add(new WeaponPart { partType = partType, muzzleName = WeaponPartList.MuzzleList[weaponParts.Count] });
                break;

            case WeaponPartType.Sight:
                if (weaponParts.Count >= WeaponPartList.SightList.Length)
                {
                    return;
                }

                if (weaponParts.Count < 1)
                {
                    AddNone();
                    return;
                }

                weaponParts.Add(new WeaponPart { partType = partType, sightName = WeaponPartList.SightList[weaponParts.Count] });
                break;

            case WeaponPartType.Grip:
                if (weaponParts.Count >= WeaponPartList.GripList.Length)
                {
                    return;
                }

                if (weaponParts.Count < 1)
                {
                    AddNone();
                    return;
                }

                weaponParts.Add(new WeaponPart { partType = partType, gripName = WeaponPartList.GripList[weaponParts.Count] });
                break;

        }
    }

    [ShowIf("showAddCamo")]
    [ButtonGroup]

    public void AddCustomCamo()    //add a custom camo
    {

        // Adds every base camo whose name contains the text, making sure "None" is first. For
        // example, "gold" becomes "Gold" and matches "ACR-Gold", "AK47 Gold" and the other Gold
        // entries.
        if (!string.IsNullOrEmpty(camoStart))
        {
            // Only the first letter is upper-cased, because the Contains match below is
            // case-sensitive.
            camoStart = char.ToUpper(camoStart[0]) + camoStart.Substring(1);

            if (weaponParts.Count < 1)
            {
                AddNone();
            }

            for (int i = 0; i < WeaponPartList.CamoList.Length; i++)
            {
                if (WeaponPartList.CamoList[i].Contains(camoStart))
                {
                    bool exists = false;

                    // Skips names already in the list, so pressing the button twice adds nothing
                    // new.
                    for (int j = 0; j < weaponParts.Count; j++)
                    {
                        if (weaponParts[j].Name == WeaponPartList.CamoList[i])
                        {
                            exists = true;
                        }
                    }

                    if (!exists)
                    {
                        weaponParts.Add(new WeaponPart { partType = partType, camoName = WeaponPartList.CamoList[i] });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same per-type cap as AddNew, hiding the button once the slot holds as many parts as
    /// its base list.
    /// </summary>
    bool showAddNew()
    {
        switch (partType)
        {
            case WeaponPartType.Camo:
                return weaponParts.Count >= WeaponPartList.CamoList.Length ? false : true;

            case WeaponPartType.Muzzle:
                return weaponParts.Count >= WeaponPartList.MuzzleList.Length ? false : true;

            case WeaponPartType.Sight:
                return weaponParts.Count >= WeaponPartList.SightList.Length ? false : true;

            case WeaponPartType.Grip:
                return weaponParts.Count >= WeaponPartList.GripList.Length ? false : true;

        }
        return false;
    }

    /// <summary>
    /// Shows the button when the list is empty or its first entry is not "None".
    /// </summary>
    bool showAddNone()
    {
        if (weaponParts.Count > 0)
        {
            if (weaponParts[0].Name != "None")
            {
                return true;
            }
        }

        if (weaponParts.Count < 1)
        {
            return true;
        }


        return false;
    }

    bool showAddCamo()
    {
        return partType == WeaponPartType.Camo;
    }

    [ButtonGroup]
    [ShowIf("showAddNone")]
    public void AddNone()
    {
        if(weaponParts.Count > 0)
        {
            if (weaponParts[0].Name != "None")
            {
                // SightList[0] is "None", so Name reads "None" whichever type this entry has. The
                // entry starts unlocked.
                weaponParts.Insert(0, new WeaponPart { partType = partType, Unlocked = true, muzzleName = WeaponPartList.SightList[0], sightName = WeaponPartList.SightList[0], camoName = WeaponPartList.SightList[0], gripName = WeaponPartList.SightList[0] });
                // Inserting at 0 shifts every index by one, so the selection is reset to "None".
                selectedPartName = "None";
            }
        }
        
       else if (weaponParts.Count < 1)
       {
           weaponParts.Add(new WeaponPart { partType = partType, Unlocked = true, muzzleName = WeaponPartList.SightList[0], sightName = WeaponPartList.SightList[0], camoName = WeaponPartList.SightList[0], gripName = WeaponPartList.SightList[0] });
       }
    }

    /// <summary>
    /// Not serialized, so every load starts on "None" until SelectPart or LoadPartData sets it.
    /// </summary>
    [NonSerialized]
    public string selectedPartName = "None";

    /// <summary>
    /// When no part has that name, Find returns null, the assignment throws, and the catch turns
    /// that into false.
    /// </summary>
    public bool Unlock(string ID)   //unlock specific part
    {
        try
        {
            weaponParts.Find((c) => c.Name == ID).Unlocked = true;
            return true;
        }

        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns false, with a logged warning, when no part has that name.
    /// </summary>
    public bool isUnlocked(string ID)    //returns the state of the part if it's unlocked or locked
    {
        try
        {
            return weaponParts.Find((c) => c.Name == ID).Unlocked;
        }

        catch(Exception e)
        {
            Debug.LogWarning(e.Message);
            return false;
        }

    }

    public bool isSelected(string ID)   //returns the state if the part is currently selected
    {
        return ID == selectedPartName;
    }

    /// <summary>
    /// An unknown ID does not keep the old selection; it falls back to "None" and returns false.
    /// </summary>
    public bool SelectPart(string ID)       //Changes the currently selected part. E.g. (SightList = FMSight1)
                                            //Returns true if part is changed
    {
        bool exists = false;

        for (int i = 0; i < weaponParts.Count; i++)
        {
            if (weaponParts[i].Name == ID)
            {
                exists = true;
            }
        }

        if (exists)
            selectedPartName = ID;
        else
            selectedPartName = "None";

        return exists;
    }

    /// <summary>
    /// When no part matches the selected name, the call on the null result throws and the catch
    /// path takes over.
    /// </summary>
    public PartOption GetSelectedPart()
    {
        try
        {
            var wepPart = weaponParts.Find((c) => c.Name == selectedPartName).ToPartOption();

            if (wepPart == null)
                return new PartOption { Name = "None", partType = partType };
            else
                return wepPart;
        }

        catch(Exception e)
        {
            Debug.LogError(e.Message);

            // The fallback returns the list's own "None" entry when there is one. That path leaves
            // selectedPartName unchanged.
            try
            {
                return weaponParts.Find((c) => c.Name == "None").ToPartOption();
            }

            catch
            {
                
            }
           
            // Reached only when no "None" entry exists either; the selection is reset and a bare
            // "None" option is built.
            selectedPartName = "None";
            return new PartOption { Name = "None", partType = partType };

        }
    }

    public WeaponPart GetWeaponPart(string id)
    {
        return weaponParts.Find((c) => c.Name == id);
    }

    /// <summary>
    /// Returns a position in this component's weaponParts list, not in WeaponPartList, so
    /// getPartName maps it back only against a list in the same order. An unknown selection gives
    /// 0, the "None" slot when AddNone kept it first.
    /// </summary>
    public int getSelectedPartIndex()
    {
        for (int i = 0; i < weaponParts.Count; i++)
        {
            if (weaponParts[i].Name.Equals(selectedPartName))
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Throws for an index outside the list.
    /// </summary>
    public string getPartName(int index)
    {
        return weaponParts[index].Name;
    }

    public List<PartOption> ToPartOption()
    {
        return weaponParts.Select((d) => d.ToPartOption()).ToList();
    }

    public WeaponPartComponentSaveData ToSaveData()
    {
        return new WeaponPartComponentSaveData
        {
            pT = partType,
            wP = weaponParts.ConvertAll((parts) => { return parts.ToSaveData(); }),
            selectedPartName = selectedPartName
        };
    }

    /// <summary>
    /// Locks every part and selects "None", then unlocks the "None" entry.
    /// </summary>
    public void ClearData()
    {
        selectedPartName = "None";
        weaponParts.ForEach((parts) =>
        {
            parts.ClearData();
        });

        // Requires a part named "None"; without one GetWeaponPart returns null and this line
        // throws.
        GetWeaponPart("None").Unlocked = true;


    }
    /// <summary>
    /// Matches saved entries to parts by name. Saved names with no matching part are ignored, and
    /// parts absent from the save keep their current unlock state.
    /// </summary>
    public void LoadPartData(WeaponPartComponentSaveData weaponPartComponentSaveData)
    {
        for (int i = 0; i < weaponPartComponentSaveData.wP.Count; i++)
        {
            for (int j = 0; j < weaponParts.Count; j++)
            {

                if (weaponParts[j].Name == weaponPartComponentSaveData.wP[i].partName)
                {
                    weaponParts[j].LoadSaveData(weaponPartComponentSaveData.wP[i]);
                }

            }
        }

        // The saved name is taken as-is without checking that a matching part exists.
        // GetSelectedPart handles a missing match later.
        selectedPartName = weaponPartComponentSaveData.selectedPartName;


    }
}

[Serializable]
public class WeaponPartComponentSaveData
{
    public WeaponPartType pT;
    public string selectedPartName;

    public List<WeaponPartSaveData> wP;
}

/// <summary>
/// WeaponPart.ToPartOption fills only Name, partType and Unlocked; Cost and Selected are left at
/// their defaults.
/// </summary>
public class PartOption
{
    public string Name;
    public float Cost;

    [Space(5f)]
    public bool Unlocked;
    public bool Selected;
    public WeaponPartType partType;
}

[Serializable]
public class WeaponPartSaveData
{
    public string partName;
    /// <summary>
    /// Stored as 1 or 0. LoadSaveData unlocks only on exactly 1.
    /// </summary>
    public int unlocked;
}

[Serializable]
public class WeaponPart
{
    [Space(10f)]
    public WeaponPartType partType;

    [Space(5f)]
    public bool Unlocked;

    [ShowIf("isCamo")]
    [ValueDropdown("CamoList")]
    public string camoName;

    [ValueDropdown("MuzzleList")]
    [ShowIf("isMuzzle")]
    public string muzzleName;

    [ShowIf("isSight")]
    [ValueDropdown("SightList")]
    public string sightName;

    [ValueDropdown("GripList")]
    [ShowIf("isGrip")]
    public string gripName;


    /// <summary>
    /// These refer to the same array objects as WeaponPartList, so the ValueDropdown lists show
    /// exactly the base names.
    /// </summary>
    public static string[] CamoList = WeaponPartList.CamoList;
    public static string[] MuzzleList = WeaponPartList.MuzzleList;
    public static string[] SightList = WeaponPartList.SightList;
    public static string[] GripList = WeaponPartList.GripList;

    //used for drop-down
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

    /// <summary>
    /// Only the field for the current partType counts. For example, a Sight entry reads sightName
    /// even if camoName is set. Any other type reads "None".
    /// </summary>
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
            return "None";
        }
    }

    /// <summary>
    /// Returns the position of Name in the given array, or 0 (the "None" slot in each base list)
    /// when absent.
    /// </summary>
    public int GetNameIndex(string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == Name)
                return i;
        }

        return 0;
    }

    public int GetNameIndex()
    {
        switch (partType)
        {
            case WeaponPartType.Camo:
                return GetNameIndex(CamoList);

            case WeaponPartType.Muzzle:
                return GetNameIndex(MuzzleList);

            case WeaponPartType.Sight:
                return GetNameIndex(SightList);

            case WeaponPartType.Grip:
                return GetNameIndex(GripList);

        }
        return 0;

    }

    public WeaponPartSaveData ToSaveData()
    {
        return new WeaponPartSaveData()
        {
            partName = Name,
            unlocked = Unlocked ? 1 : 0
        };
    }

    public void ClearData()
    {
        Unlocked = false;
    }

    public void LoadSaveData(WeaponPartSaveData data)
    {
        // Any value other than 1 leaves the part locked.
        Unlocked = data.unlocked == 1 ? true : false;
    }

    public PartOption ToPartOption()
    {
        return new PartOption
        {
            Name = Name,
            partType = this.partType,
            Unlocked = Unlocked
        };
    }
}

/// <summary>
/// Matching is exact and case-sensitive. Any unrecognised string, including null, maps to Muzzle.
/// </summary>
public class WeaponPartTypeConvert
{
    public static WeaponPartType ConvertType(string wepType)
    {
        switch (wepType)
        {
            case "Camo":
                return WeaponPartType.Camo;

            case "Muzzle":
                return WeaponPartType.Muzzle;

            case "Sight":
                return WeaponPartType.Sight;

            case "Grip":
                return WeaponPartType.Grip;
        }

        return WeaponPartType.Muzzle;
    }
}

[Serializable]
public class WeaponStat
{
    public WeaponStatList statsToUpdate;
    public float value;
}
