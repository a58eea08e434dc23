/// <summary>
/// Names each kind of attachment part a weapon can carry.
/// </summary>
public enum WeaponPartType
{
    Camo,
    Muzzle,
    Sight,
    Grip
}
