namespace Unbounded
{
    /// <summary>
    /// A player's team, stored as a byte in the "Team" player property. Free is the free-for-all side.
    /// </summary>
    public enum Team
    {
        None,
        Red,
        Blue,
        Free
    }
}
