using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reload and equip timings shared by all weapons of one fire type, so every rifle reloads and
/// plays its reload sounds on the same schedule as its animation.
/// </summary>
public class In_Game_WeaponManager : Singleton<In_Game_WeaponManager>
{
    [Serializable]
    public class WeaponReloadType
    {
        public WeaponObject.FireType fireType;

        [Header("Reload")]
        //Full reload time in seconds; the magazine is refilled after it
        public float reloadLength = 2.5f;
        //Time after the reload starts when the hand IK comes back
        public float reloadIKLength;

        [Header("Equip")]
        //Time after unholstering when the hand IK comes back, when aiming or not
        public float aimEquiptIK;
        public float equiptIK;
        public AudioClip equipAudioClip;

        [Header("Sounds")]
        //Times after the reload starts when each reload sound plays
        public float magOutPlayTime;
        public float magInPlayTime;
        public float boltBackTime;
        public float boltReleaseTime;
    }

    public List<WeaponReloadType> weaponReloadTypes;

    private Dictionary<WeaponObject.FireType, WeaponReloadType> allReloadTypes;

    /// <summary>
    /// Builds the lookup by fire type; a duplicate fire type in the list makes Add throw.
    /// </summary>
    protected override void SingletonAwake()
    {
        allReloadTypes = new Dictionary<WeaponObject.FireType, WeaponReloadType>();
        for (int i = 0; i < weaponReloadTypes.Count; i++)
            allReloadTypes.Add(weaponReloadTypes[i].fireType, weaponReloadTypes[i]);
    }

    public WeaponReloadType GetWeaponReloadType(WeaponObject.FireType fireType)
    {
        return allReloadTypes[fireType];
    }

    public float getReloadTime(WeaponObject.FireType fireType)
    {
        return GetWeaponReloadType(fireType).reloadLength;
    }
}
