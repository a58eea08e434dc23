using UnityEngine;

/// <summary>
/// What the weapon page loads besides the match's weapons (Prefabs.Weapons.cs): the prefab of the
/// weapon only the menu shows so far (AK47, level-locked), and the attachment models the part
/// holders point at ("Weapon Parts/NAME", blank models fitted at the weapon's part points).
/// </summary>
public static partial class Prefabs
{
    public static readonly string[] PartModels = { "Compensator", "Supressor", "Kobra", "Red Dot Sight", "Vertical Fore Grip" };

    public static string PartPath(string name) => "Weapon Parts/" + name;

    static void RegisterWeaponMenu()
    {
        Resources.RegisterPrefab(WeaponPath("AK47"), () => WeaponObjectPrefab("AK47", WeaponType.TwoHanded, WeaponObject.FireType.Rifle, true));
        foreach (string name in PartModels)
        {
            string part = name;
            Resources.RegisterPrefab(PartPath(part), () =>
            {
                GameObject go = Build.Obj(part);
                Build.Add<MeshRenderer>(go, r => r.material = Build.Material(part));
                return go;
            });
        }
    }
}
