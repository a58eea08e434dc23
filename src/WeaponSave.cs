/*
 * Serializable save and network shapes for weapons. WeaponIndexSelection turns the selected list
 * indices into weapon IDs through WeaponManager, and WeaponList converts its weapons into the
 * different save forms while keeping list order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Save
/// </summary>
[Serializable]
public class WeaponIndexSelection
{
   public int selectedPrimaryWeaponIndex = 0;//-1 is no selection
   public int selectedSecondaryWeaponIndex = 0;

    /// <summary>
    /// Resolves each stored index through the WeaponManager singleton, passing true with the
    /// primary index and false with the secondary, and keeps only the returned weaponID.
    /// </summary>
    public WeaponSelection GetSaveData()
    {
        WeaponSelection save = new WeaponSelection();
        WeaponManager manager = Singleton<WeaponManager>.GetInstance();

        save.primarySelection = manager.GetWeapon(selectedPrimaryWeaponIndex, true).weaponID;
        save.secondarySelection = manager.GetWeapon(selectedSecondaryWeaponIndex, false).weaponID;

        return save;
    }
}
[Serializable]
public class WeaponNetworkData
{
   public byte selectedCamo =200;
   public byte selectedMuzzle = 200;
   public byte selectedSight = 200;
   public byte selectedGrip = 200;
}
/// <summary>
/// Save
/// </summary>
[Serializable]
public class WeaponList
{
    public List<Weapon> weapons;
    public List<WeaponData> ToSaveData()
    {
        // ConvertAll keeps order, so entry i of each result describes weapons[i]; a null weapons
        // list throws.
        return weapons.ConvertAll(weapon => weapon.ToSaveData());
    }
    public List<WeaponPartData> ToPartSaveData()
    {
        return weapons.ConvertAll(weapon => weapon.GetPartSaveData());
    }
    public List<WeaponTitleData> ToTitileData()
    {
        return weapons.ConvertAll(weapon => weapon.GetTitleData());
    }
    public WeaponLocalList ToWeaponLocalList()
    {
        return new WeaponLocalList() {localWeaponID= weapons.ConvertAll(weapon => weapon.weaponID) };
    }
}
[Serializable]
public class WeaponLocalList
{
    public List<string> localWeaponID;
}
[Serializable]
public class WeaponLocalListSaveData
{
    public WeaponLocalList primaryWeaponList;
    public WeaponLocalList secondaryWeaponList;
}
