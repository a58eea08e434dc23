/*
 * Inspector panel for viewing and changing the weapon tables through a WeaponManager reference.
 * Each button except Clear loads the tables, acts on them through the manager and ends with
 * ClearTable, so the manager's lists stay empty between edits; buttons that change data call
 * SaveTable before clearing.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using Unbounded;

public class WeaponManagerInterface : MonoBehaviour
{
    public bool isPrimary;
    public WeaponManager weaponManager;

    [Space(3)]
    [ShowIf("weaponLoaded", true)]
    [FoldoutGroup("Edit Weapon")]
    public Weapon weapon;
    [FoldoutGroup("Edit Weapon")]
    public int weaponIndex;
    [FoldoutGroup("Edit Weapon")]
    public string weaponName;
    [FoldoutGroup("Weapon List")]
    public List<string> weaponList;

    [ButtonGroup("WeaponList")]
    [FoldoutGroup("Weapon List")]
    private void PullList()
    {
        if (weaponManager == null)
        {
            Debug.Log("weaponManager is null");
            return;
        }

        weaponManager.LoadTable();
        // The IDs are copied out before ClearTable empties the lists; after editing this list,
        // ReArrangeList reorders the stored table to match.
        weaponList = weaponManager.getWeaponList(isPrimary);
        weaponManager.ClearTable();

    }

    [ButtonGroup("WeaponList")]
    [FoldoutGroup("Weapon List")]
    private void ReArrangeList()
    {
        if (weaponManager == null)
        {
            Debug.Log("weaponManager is null");
            return;
        }
        weaponManager.ArrangeWeapon(weaponList, isPrimary);
    }

    [FoldoutGroup("Edit Weapon")]
    [Button(ButtonSizes.Small)]
    private void GetWeapon()
    {
        // Returns only when the index is negative and the name is empty together; a non-empty name
        // takes precedence over the index.
        if(weaponIndex < 0 && weaponName == string.Empty)
        {
            return;
        }

        weaponManager.LoadTable();
        if(weaponName == string.Empty)
        {
            // A deep copy, so editing the inspector field leaves the loaded table untouched until
            // Save writes it back.
            weapon = MainUtilities.DeepCopy(weaponManager.GetWeapon(weaponIndex, isPrimary));
        }
        else
        {
            weapon = MainUtilities.DeepCopy(weaponManager.GetWeapon(weaponName,isPrimary));
        }
        weaponManager.ClearTable();
    }

    #region Buttons Functions
    [ButtonGroup("_DefaultGroup")]
    private void Clear()
    {
        weapon = null;
        weaponName = string.Empty;
        // -1 with an empty name is the state GetWeapon treats as nothing to fetch.
        weaponIndex = -1;
    }
    #endregion
    [ButtonGroup("_DefaultGroup")]
    private void DeleteWeapon()
    {
        weaponManager.LoadTable();
        // An empty name deletes by index, as Save does; otherwise the weapon GetWeapon fetches by
        // that name or ID.
        if (weaponName == string.Empty)
        {
            weaponManager.DeleteAtIndex(weaponIndex,isPrimary);
        }
        else
        {
            weaponManager.DeleteAtIndex((isPrimary ? weaponManager.primaryWeapons : weaponManager.secondaryWeapons).weapons.IndexOf(weaponManager.GetWeapon(weaponName, isPrimary)), isPrimary);
        }
        weaponManager.SaveTable();
        weaponManager.ClearTable();
    }
    [ButtonGroup("_DefaultGroup")]
    private void Save()
    {
        weaponManager.LoadTable();
        if (weaponName == string.Empty)
        {
            weaponManager.SaveWeaponAt(weapon, weaponIndex,isPrimary);
        }
        else
        {
            weaponManager.SaveWeaponAt(weapon, weaponName, isPrimary);
        }
        
        weaponManager.SaveTable();
        weaponManager.ClearTable();
    }
    [ButtonGroup("_DefaultGroup")]
    private void AddWeapon()
    {
        weaponManager.LoadTable();
        if(weapon != null)
        {
            // The table is saved only when a weapon is loaded, but it is cleared either way.
            weaponManager.AddWeapon(weapon, isPrimary);
            weaponManager.SaveTable();

        }
        weaponManager.ClearTable();
    }

    #region Validation functions

    public bool weaponLoaded()
    {
        return weapon != null;
    }
    #endregion
}
