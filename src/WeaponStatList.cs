/// <summary>
/// Names the weapon statistics; None is the first, default value.
/// </summary>
public enum WeaponStatList
{
    None,
    Damage,
    FireRate,
    Recoil,
    Range,
    Accuracy,
    Capacity,
    Silencer
}
