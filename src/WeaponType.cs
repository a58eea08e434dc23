/// <summary>
/// Cast to int for the animator's WeaponType parameter and its Equip_/Hold_/Aim_/Shoot_ states.
/// </summary>
public enum WeaponType
{
    TwoHanded,
    OneHanded
}
