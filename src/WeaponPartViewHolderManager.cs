/*
 * Routes weapon part requests to one of four holders (camo, muzzle, sight or grip), chosen by
 * WeaponPartType, and returns null for any other type. Each getter forwards the part name to its
 * holder, so results follow that holder's rules for unknown names. It also exports the four
 * holders' title data as one JSON file and loads such data back into them.
 */
using System.IO;
using Sirenix.OdinInspector;
using UnityEngine;

public class WeaponPartViewHolderManager: Singleton<WeaponPartViewHolderManager>
{
    /// <summary>
    /// Target of CreatePartTitleData; the file at this path is overwritten on each export.
    /// </summary>
    [FilePath]
    public string partTitleDataPath;

    [Space(10)]
    public WeaponPartViewHolder camoHolder;
    public WeaponPartViewHolder muzzleHolder;
    public WeaponPartViewHolder sightHolder;
    public WeaponPartViewHolder gripHolder;

    /// <summary>
    /// Gives the holder's own icon for the part type, not an individual part's icon; GetPartIcon
    /// returns the per-part icon.
    /// </summary>
    public Sprite GetPartViewIcon (WeaponPartType partType) {
        switch (partType)
        {
            case WeaponPartType.Camo:
                return camoHolder.partIcon;    
            case WeaponPartType.Muzzle:
                return muzzleHolder.partIcon;    
            case WeaponPartType.Sight:
                return sightHolder.partIcon;    
            case WeaponPartType.Grip:
                return gripHolder.partIcon;
        }    
        return null;
    }

    /// <summary>
    /// Returns object because the camo holder yields a Material and the others yield a GameObject;
    /// the caller has to check which type it got.
    /// </summary>
    public object GetPart (WeaponPartType partType, string name) {
        switch (partType)
        {
            case WeaponPartType.Camo:
                return camoHolder.GetPart(name);    
            case WeaponPartType.Muzzle:
                return muzzleHolder.GetPart(name);    
            case WeaponPartType.Sight:
                return sightHolder.GetPart(name);    
            case WeaponPartType.Grip:
                return gripHolder.GetPart(name);
        }
        return null;
    }

    /// <summary>
    /// Camo returns null here even though the holder would return a zero stat, so callers may
    /// receive either null or a stat whose statsToUpdate is None.
    /// </summary>
    public WeaponStat GetWeaponStat (WeaponPartType partType, string name) {
        switch (partType) {
            case WeaponPartType.Camo:
                return null;   
            case WeaponPartType.Muzzle:
                return muzzleHolder.GetPartStats(name);    
            case WeaponPartType.Sight:
                return sightHolder.GetPartStats(name);    
            case WeaponPartType.Grip:
                return gripHolder.GetPartStats(name);
        }
        return null;
    }

    /// <summary>
    /// Camo parts have no GameObject, so the camo holder is skipped and null is returned.
    /// </summary>
    public GameObject GetPartGameObject (WeaponPartType partType, string name) {
        switch (partType) {
            case WeaponPartType.Camo:
                return null;   
            case WeaponPartType.Muzzle:
                return muzzleHolder.GetPartObject(name);    
            case WeaponPartType.Sight:
                return sightHolder.GetPartObject(name);   
            case WeaponPartType.Grip:
                return gripHolder.GetPartObject(name);
        }
        return null;
    }
    public Sprite GetPartIcon (WeaponPartType partType, string name) {
        switch (partType) {
            case WeaponPartType.Camo:
                return camoHolder.GetPartIcon(name);   
            case WeaponPartType.Muzzle:
                return muzzleHolder.GetPartIcon(name);    
            case WeaponPartType.Sight:
                return sightHolder.GetPartIcon(name);     
            case WeaponPartType.Grip:
                return gripHolder.GetPartIcon(name);
        }
        return null;
    }
    /// <summary>
    /// Only camo parts carry a material; every other type returns null without asking its holder.
    /// </summary>
    public Material GetPartMaterial (WeaponPartType partType, string name) {
        switch (partType) {
            case WeaponPartType.Camo:
                return camoHolder.GetPartMaterial(name);   
            case WeaponPartType.Muzzle:
                return null;    
            case WeaponPartType.Sight:
                return null;  
            case WeaponPartType.Grip:
                return null;
        }
        return null;
    }

    public WeaponStat GetPartStats (WeaponPartType partType, string name) {
        switch (partType) {
            case WeaponPartType.Camo:
                return null;
            case WeaponPartType.Muzzle:
                return muzzleHolder.GetPartStats(name);    
            case WeaponPartType.Sight:
                return sightHolder.GetPartStats(name);  
            case WeaponPartType.Grip:
                return gripHolder.GetPartStats(name);
            default:
                return null;
        }
    }

    public WeaponViewPart GetPartWeaponViewPart (WeaponPartType partType, string name) {
        switch (partType) {
            case WeaponPartType.Camo:
                return camoHolder.GetPartWeaponViewPart(name);
            case WeaponPartType.Muzzle:
                return muzzleHolder.GetPartWeaponViewPart(name);    
            case WeaponPartType.Sight:
                return sightHolder.GetPartWeaponViewPart(name);   
            case WeaponPartType.Grip:
                return gripHolder.GetPartWeaponViewPart(name);  
            default:
                return null;
        }
    }

    [Button(ButtonSizes.Small)]
    public void CreatePartTitleData () {
        var data = new WeaponPartTitleData();
        data.camoHolder = camoHolder.toPartTitleSaveData();        
        data.gripHolder = gripHolder.toPartTitleSaveData();        
        data.muzzleHolder = muzzleHolder.toPartTitleSaveData();        
        data.sightHolder = sightHolder.toPartTitleSaveData();        

        var str = JsonUtility.ToJson(data);
        using (var outputFile = new StreamWriter(partTitleDataPath, append: false))
        {
            outputFile.Write(str);
        }
    }

    /// <summary>
    /// Each section goes to the holder of the same type. All four sections must be present, because
    /// each one is dereferenced, and parts absent from a section keep their current Cost and
    /// WeaponLevel.
    /// </summary>
    public void LoadWeaponPartTitleData (WeaponPartTitleData titleData) {
        camoHolder.loadTitleData(titleData.camoHolder.weaponViewParts);
        muzzleHolder.loadTitleData(titleData.muzzleHolder.weaponViewParts);
        sightHolder.loadTitleData(titleData.sightHolder.weaponViewParts);
        gripHolder.loadTitleData(titleData.gripHolder.weaponViewParts);
    }
}
