/*
 * Holds the view parts of one weapon part type and serves lookups by part name. Start copies the
 * inspector list into the parts dictionary, and every Get method reads that dictionary, so a
 * lookup made before Start would find it unset. Camo parts supply a material, and other parts
 * supply a GameObject plus stats. Title data is exported per part and loaded back onto the parts
 * by matching name.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class WeaponPartViewHolder: SerializedMonoBehaviour
{
    public WeaponPartType weaponPartType;
    public List<WeaponViewPart> weaponViewParts;
    public Sprite partIcon;

    public Dictionary<string, WeaponViewPart> parts;

    /// <summary>
    /// Keys come from getName(); when two parts share a name, the first one in the list wins and
    /// the later one is skipped.
    /// </summary>
    void Start () 
    {    
        parts = new Dictionary<string, WeaponViewPart>();
        for (int i = 0; i < weaponViewParts.Count; i++) {
            string key = weaponViewParts[i].getName();
            if (!parts.ContainsKey(key)) {
                parts.Add(key, weaponViewParts[i]);
            }
        }    
    }

    #region For Camo Editor

    private bool isCamo () {
        return weaponPartType == WeaponPartType.Camo;
    }

    /// <summary>
    /// Shown only on the camo holder; appends one camo part per name in WeaponPartList.CamoList
    /// that is not already present, so running it twice adds nothing new.
    /// </summary>
    [ShowIf("isCamo", true), ButtonGroup("_DefaultGroup")]
    private void Pull () {
        for (int i = 0; i < WeaponPartList.CamoList.Length; i++) {
            var exist = weaponViewParts.Find(m => m.getName() == WeaponPartList.CamoList[i]);
            if (exist != null) {
                continue;
            }
            var newCamo = new WeaponViewPart();
            newCamo.partType = WeaponPartType.Camo;
            newCamo.partView = new PartView();
            newCamo.partView.camoName = WeaponPartList.CamoList[i];
            weaponViewParts.Add(newCamo);
        }
    }

    /// <summary>
    /// Stamps this holder's type onto every part and its partView, keeping each entry consistent
    /// with the holder it sits in.
    /// </summary>
    [ButtonGroup("_DefaultGroup")]
    private void FixType () {
        for (int i = 0; i < weaponViewParts.Count; i++) {
            weaponViewParts[i].partType = weaponPartType;
            weaponViewParts[i].partView.partType = weaponPartType;
        }
    }

    #endregion

    #region Get Part

    /// <summary>
    /// Returns the part's GameObject, or its Material when the part is camo, or null for an unknown
    /// key.
    /// </summary>
    public object GetPart (string key) {
        if (!parts.ContainsKey(key)) {
            return null;
        }
        if (parts[key].partType != WeaponPartType.Camo) {
            return parts[key].gameObject;
        }
        return parts[key].material;
    }

    public Sprite GetPartIcon (string key) {
        if (!parts.ContainsKey(key)) {
            return null;
        }
        return parts[key].icon;
    }
    public GameObject GetPartObject (string key) {
        if (!parts.ContainsKey(key)) {
            return null;
        }
        if (parts[key].partType != WeaponPartType.Camo) {
            return parts[key].gameObject;
        }
        return null;
    }
    public Material GetPartMaterial (string key) {
        if (!parts.ContainsKey(key)) {
            return null;
        }
        if (parts[key].partType != WeaponPartType.Camo) {
            return null;
        }
        return parts[key].material;
    }
    /// <summary>
    /// Unknown keys and camo parts both give a fresh zero-value stat with WeaponStatList.None
    /// instead of null.
    /// </summary>
    public WeaponStat GetPartStats (string key) {
        if (!parts.ContainsKey(key)) {
            return new WeaponStat {
                value = 0,
                statsToUpdate = WeaponStatList.None
            };
        }
        if (parts[key].partType != WeaponPartType.Camo) {
            return parts[key].statsUpdater;
        }
        return new WeaponStat {
            value = 0,
            statsToUpdate = WeaponStatList.None
        };
    }
    public WeaponViewPart GetPartWeaponViewPart (string key) {
        if (!parts.ContainsKey(key)) {
            return null;
        }
        return parts[key];
    }

    #endregion

    #region TitleData

    

    public PartTitleSaveData toPartTitleSaveData () {
        var newdata = new PartTitleSaveData();
        newdata.weaponViewParts = weaponViewParts.ConvertAll(part => {
            return part.toTitleData();
        });
        return newdata;
    }

    /// <summary>
    /// Copies Cost and WeaponLevel onto each part whose name matches; if several entries share a
    /// name, the last one in titleData is the value that remains.
    /// </summary>
    public void loadTitleData (List<WeaponViewPartTitleData> titleData) {
        for (int i = 0; i < weaponViewParts.Count; i++) {
            for (int j = 0; j < titleData.Count; j++) {
                if (weaponViewParts[i].getName() == titleData[j].Name) {
                    weaponViewParts[i].Cost = titleData[j].Cost;
                    weaponViewParts[i].WeaponLevel = titleData[j].WeaponLevel;
                }
            }
        };
    }

    #endregion
}

[System.Serializable]
public class WeaponPartTitleData {
    public PartTitleSaveData camoHolder;
    public PartTitleSaveData muzzleHolder;
    public PartTitleSaveData sightHolder;
    public PartTitleSaveData gripHolder;
}
