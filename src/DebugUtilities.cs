public static class DebugUtilities
{
    public enum DebugState
    {
        None,
        Minor,
        Critical
    }

    /// <summary>
    /// A component set to a state logs the messages of that level and above; None logs nothing.
    /// </summary>
    public static bool ShouldDebug(DebugState state, DebugState level)
    {
        return state != DebugState.None && level >= state;
    }
}
