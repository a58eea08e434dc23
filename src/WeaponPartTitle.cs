/*
 * Serializable data classes for a weapon part's name, required weapon level and cost, plus a list
 * of these grouped for saving.
 */
using System.Collections.Generic;
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class WeaponViewPartTitleData
{
    public string Name;
    public int WeaponLevel;
    public int Cost;
}
[Serializable]
public class PartTitleSaveData
{
    //link com playfab , facilitar serializacao
    public List<WeaponViewPartTitleData> weaponViewParts;
}
