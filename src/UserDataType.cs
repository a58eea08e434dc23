/// <summary>
/// The keys of the player data that NetworkConnector saves.
/// </summary>
public enum UserDataType
{
    Stats,
    PrimaryWeapon,
    SecondaryWeapon,
    WeaponParts,
    Character
}
