/*
 * Models a character entry with catalog, unlock and point state, and converts it into plain
 * records for per-user saves and for title data. CharacterSetVariation groups entries of one base
 * set by their variation number. It looks entries up by that number, renumbers them from list
 * order, resets their runtime state, and maps the whole list into save or title records in list
 * order. CharacterSetCatalogData carries a single enabled flag as an int.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterSetCatalogData
{
    public int enabled;
}

[System.Serializable]
public class CharacterSet
{
    public string ID;
    public string Name;
    public CharacterTag characterTag;
    [Space(3f)]
    public int variation;
    public int characterPoint;

    [Space(3f)]
    public bool enabled;
    public bool unlocked;

    [Space(3f)]
    public int cost;

    /// <summary>
    /// Not serialized by Unity, so it starts empty on every load; ClearData also empties it.
    /// </summary>
    [System.NonSerialized]
    public string instanceID = string.Empty;

    public enum CharacterTag
    {
        Rank1,
        Rank2,
        Rank3
    }

    public CharacterSetUserSaveData getUserSaveData()
    {
        return new CharacterSetUserSaveData
        {
            unlocked = unlocked,
            variation = variation
        };
    }

    /// <summary>
    /// Only variation comes from this entry; enabled and cost are always written as the fixed
    /// values 1 and 2500.
    /// </summary>
    public CharacterSetTitleData getTitleData()
    {
        return new CharacterSetTitleData
        {
            enabled = 1,
            cost = 2500,
            variation = variation,
        };
    }

    /// <summary>
    /// Maps "1", "2" and "3" to the matching rank. Any other string, including null, gives Rank1.
    /// </summary>
    public void SetTag(string _tag)
    {
        switch (_tag)
        {
            case "1":
                characterTag = CharacterTag.Rank1;
                break;

            case "2":
                characterTag = CharacterTag.Rank2;
                break;

            case "3":
                characterTag = CharacterTag.Rank3;
                break;

            default:
                characterTag = CharacterTag.Rank1;
                break;
        }
    }


}

[System.Serializable]
public class CharacterSetUserSaveData
{
    public int variation;

    public bool unlocked;
}

[System.Serializable]
public class CharacterSetTitleData
{
    public int variation;

    public byte enabled = 1;
    public int cost = 2500;
}

[System.Serializable]
public class CharacterSetVariation
{
    public string baseSetName;
    public List<CharacterSet> variations;     //list of characterset with different variations

    /// <summary>
    /// Returns the first entry with that number, or null when none matches.
    /// </summary>
    public CharacterSet getCharacterSet(int variation)       //returns characterset with the variation searched
    {
        return variations.Find(x => x.variation == variation);
    }

    public bool HasCharacterSet(int variation)                   //returns the existence of a characterset with the variation searched
    {
        return variations.Exists(x => x.variation.Equals(variation));
    }


    /// <summary>
    /// Renumbers entries from their list position starting at 1. For example, three entries become
    /// variations 1, 2 and 3, which keeps getCharacterSet lookups unique.
    /// </summary>
    [Button]
    private void IndexFix()    //updates the variations of all characters
    {
        for (int i = 0; i < variations.Count; i++)
        {
            variations[i].variation = i + 1;
        }
    }

    /// <summary>
    /// Produces one save record per entry, in the same order as variations.
    /// </summary>
    public CharacterSetVariationUserSaveData GetUserSaveData()
    {
        return new CharacterSetVariationUserSaveData
        {
            baseSetName = baseSetName,
            variationsSaveData = variations.ConvertAll((variation) =>
            {
                return variation.getUserSaveData();
            })
        };
    }

    /// <summary>
    /// Resets only runtime progress (instance id, unlock, points). Variation, cost, enabled and tag
    /// stay as they are.
    /// </summary>
    public void ClearData()
    {
        variations.ForEach((w) =>
        {
            w.instanceID = string.Empty;
            w.unlocked = false;
            w.characterPoint = 0;
        });
    }

    public CharacterSetVariationTitleData GetTitleData()
    {
        return new CharacterSetVariationTitleData
        {
            baseSetName = baseSetName,
            variationsTitleData = variations.ConvertAll((variation) =>
            {

                return variation.getTitleData();
            })
        };

    }
}

[System.Serializable]
public class CharacterSetVariationUserSaveData
{
    public string baseSetName;
    public List<CharacterSetUserSaveData> variationsSaveData;
}

[System.Serializable]
public class CharacterSetVariationTitleData
{
    public string baseSetName;
    public List<CharacterSetTitleData> variationsTitleData;
}
