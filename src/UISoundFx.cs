/*
 * Maps UI sound categories to audio clips for buttons, tabs and activities. Clips are set up in
 * inspector lists of type and clip pairs. SingletonAwake copies those pairs into dictionaries and
 * then empties the lists, so after startup the dictionaries are the only source. Each getter
 * returns the clip for the requested type and falls back to that enum's Default entry when the
 * type was never listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISoundFx : Singleton<UISoundFx>
{
    public enum ButtonSoundType
    {
        Default,
        Tab,
        Loud,
        Slow,
       
    }

    public enum TabButtonSoundType
    {
        Default,
        Character,
        Weapon,
        Leave,
        Fail,
      
    }
    public enum ActivitySoundType
    {
        Default,
        Select,
        SelectCharacter,
        SelectWeapon,
        DefaultBought,
        CharacterBought,
        WeaponBought,
        Achieve,
        TryBuy,
        BuyFail,
        LootDrop,
        LootOpen,
        CardFlip
    }
    [System.Serializable]
    public class TabButtonSound
    {
        public TabButtonSoundType soundType;
        public AudioClip audioClip;
    }
    [System.Serializable]
    public class ButtonSound
    {
        public ButtonSoundType soundType;
        public AudioClip audioClip;
    }
    [System.Serializable]
    public class ActivitySound
    {
        public ActivitySoundType soundType;
        public AudioClip audioClip;
    }
    public List<TabButtonSound> allTabButtonSound;
    public List<ButtonSound> allButtonSound;
    public List<ActivitySound> allActivitySound;

    public Dictionary<TabButtonSoundType, AudioClip> _allTabButtonSound;
    public Dictionary<ButtonSoundType, AudioClip> _allButtonSound;
    public Dictionary<ActivitySoundType, AudioClip> _allActivitySound;


    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each sound type may appear at most once per
    /// list. An entry with no clip is stored as it is and returned as such.
    /// </summary>
    protected override void SingletonAwake()
    {
        _allTabButtonSound = new Dictionary<TabButtonSoundType, AudioClip>();
        _allButtonSound = new Dictionary<ButtonSoundType, AudioClip>();
        _allActivitySound = new Dictionary<ActivitySoundType, AudioClip>();

        for (int i = 0; i < allTabButtonSound.Count; i++)
        {
            _allTabButtonSound.Add(allTabButtonSound[i].soundType, allTabButtonSound[i].audioClip);
        }
        for (int i = 0; i < allButtonSound.Count; i++)
        {
            _allButtonSound.Add(allButtonSound[i].soundType, allButtonSound[i].audioClip);
        }
        for (int i = 0; i < allActivitySound.Count; i++)
        {

            _allActivitySound.Add(allActivitySound[i].soundType, allActivitySound[i].audioClip);
        }
        allTabButtonSound.Clear();
        allButtonSound.Clear();
        allActivitySound.Clear();
    }
    /// <summary>
    /// Calls made before SingletonAwake find no dictionary. If neither the requested type nor
    /// Default was listed, the lookup throws KeyNotFoundException; for example, GetTabSound(Fail)
    /// with only Default listed returns the Default clip.
    /// </summary>
    public AudioClip GetTabSound(TabButtonSoundType soundType)
    {
        if (_allTabButtonSound.ContainsKey(soundType))
        {
            return _allTabButtonSound[soundType];
        }
        return _allTabButtonSound[TabButtonSoundType.Default];
    }
    public AudioClip GetButonSound(ButtonSoundType soundType)
    {
        if (_allButtonSound.ContainsKey(soundType))
        {
            return _allButtonSound[soundType];
        }
        return _allButtonSound[ButtonSoundType.Default];
    }
    public AudioClip GetActivitySound(ActivitySoundType soundType)
    {
        if (_allActivitySound.ContainsKey(soundType))
        {
            return _allActivitySound[soundType];
        }
        return _allActivitySound[ActivitySoundType.Default];
    }
}
