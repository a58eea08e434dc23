/*
 * Serializable data records for weapons: ownership and XP, shop cost and level requirement, saved
 * primary and secondary selections, attachment part lists, and firing stats. GunData holds the
 * firing stats and turns them into percentage scores by scaling against fixed reference values.
 * WeaponCatalogData repeats the same stat fields and adds an int enabled flag. WeaponItem records
 * which ID is held.
 */
using System;
using UnityEngine;

/// <summary>
/// Mirror of data model of weapon system.
/// Initializes with the data from Catalog manager.
/// </summary>
/// 
[Serializable]
public class WeaponData
{
    public string weaponID;
    public bool unlocked;
    public int weaponXP;
}


[Serializable]
public class WeaponTitleData
{
    public string weaponID;
    public int weaponCost;
    public int requiredUserLevel;
    public GunData weaponGunData;
    /// <summary>
    /// This is a byte flag that defaults to 1, while WeaponCatalogData uses an int that defaults to
    /// 0.
    /// </summary>
    public byte enabled = 1;
}
[Serializable]
public class WeaponSaveTitleData
{
    public System.Collections.Generic.List<WeaponTitleData> primaryWeaponData;
    public System.Collections.Generic.List<WeaponTitleData> secondaryWeaponData;
    public WeaponPartViewHolderManager partHolder;
}

[Serializable]
public class WeaponSaveData
{
    public WeaponSelection selectedWeapons;
}

[Serializable]
public class WeaponPartData
{
    public string id;
    public System.Collections.Generic.List<WeaponPartComponentSaveData> wep_PCSD;
}

[Serializable]
public class WeaponPartUserSaveData
{
    public System.Collections.Generic.List<WeaponPartData> pPartData;
    public System.Collections.Generic.List<WeaponPartData> sPartData;
}


[Serializable]
public class WeaponGunData
{
    public string weaponID;
    public GunData GunData;

}
[Serializable]
public class WeaponSelection
{
    public string primarySelection;
    public string secondarySelection;
}

[Serializable]
public class GunSaveData
{
    public string ID;
    public GunData data;
}



[Serializable]
public class WeaponCatalogData
{

    //General
    public int enabled = 0;

    //General
    public int requiredUserLevel = 1;

    public int weaponDamage = 10;

    public int capacity = 50;

    public int ammoReserve = 200;

    public float fireRate = 0.1f;

    public float range = 80f;

    public float kickAmount = 10;

    public float spreadPerShot = 1f;

    public float reloadTime = 2.5f;

    [Header("Animation")]
    //Animation
    public float additiveWeight = 1;

    [Header("Accuracy")]
    //Accuracy variables
    public float minSpread = 3f;

    public float maxSpread = 30f;

    public float accuracy = 1f;

    public int seed = 12;

    [Header("Shotgun")]
    public int pelletCount = 8;
}


[Serializable]
public class GunData
{
    //Damage
    public int weaponDamage = 10;
    public int capacity = 50;
    public int ammoReserve = 200;

    [UnityEngine.Space(1)]

    //Shooting
    public float fireRate = 0.1f;
    public float range = 80f;
    public float kickAmount = 10;
    public float spreadPerShot = 1f;
    public float reloadTime = 2.5f;

    [UnityEngine.Space(1)]
    [Header("Animation")]
    //Animation
    public float additiveWeight = 1;
    [Header("Accuracy")]
    [UnityEngine.Space(1)]
    //Accuracy variables
    public float minSpread = 3f;
    public float maxSpread = 30f;
    public float accuracy = 1f;
    public int seed = 12;

    [Header("Shotgun")]
    [UnityEngine.Space(1)]
    public int pelletCount = 8;

    /// <summary>
    /// Damage is scored as a percentage of 60, and multi-pellet weapons add 5 per pellet. Because
    /// extra is a float, the division is not integer division. With the defaults, 8 pellets give
    /// (10+40)/60*100 ≈ 83.3; a single pellet with damage 30 gives 50.
    /// </summary>
    public float getDamageStats(float extra = 0)
    {
        if (pelletCount > 1)
        {
            return ((weaponDamage + pelletCount * 5) + extra) / 60 * 100f;
        }
        else
        {
            return (weaponDamage + extra) / 60 * 100f;
        }
    }

    /// <summary>
    /// Lower kick scores higher, and extra is subtracted from the kick. A shotgun with kick 3.5
    /// gives (2-1)*100 = 100; a single-pellet weapon with kick 0.3 gives (0.6-0.3)/0.65*100 ≈ 46.2.
    /// </summary>
    public float getRecoilStats(float extra = 0)
    {
        if (pelletCount > 1)
        {
            return (2f - (kickAmount - extra) / 3.5f) * 100f;
        }
        else
        {
            return (0.6f - (kickAmount - extra)) / 0.65f * 100f;
        }

    }

    /// <summary>
    /// A shorter delay between shots scores higher: fireRate 0.1 gives (1.25-0.1)/2*100 = 57.5.
    /// </summary>
    public float getFireRateStats(float extra = 0)
    {
        return (1.25f - fireRate) / 2 * 100;
    }


    /// <summary>
    /// Range is scored against 125: the default 80 gives 64.
    /// </summary>
    public float getRangeStats(float extra = 0)
    {
       return (range / 125) * 100;
    }

    /// <summary>
    /// An accuracy of 1 scores 100.
    /// </summary>
    public float getAccuracyStats(float extra = 0)
    {
        return (accuracy + extra) * 100;
    }

    /// <summary>
    /// Capacity is scored against 60, and the float extra keeps the division from being integer
    /// division: the default 50 gives ≈ 83.3.
    /// </summary>
    public float getCapacityStats(float extra = 0)
    {
        return (capacity + extra) / 60 * 100;
    }
}


[Serializable]
public class WeaponItem
{
    public string ID;
    public bool hasItem;

    public WeaponItem()
    {
        
    }

    /// <summary>
    /// Stores the ID and marks the item as held.
    /// </summary>
    public void SetItem(string _ID)
    {
        ID = _ID;
        hasItem = true;
    }
}
