/// <summary>
/// Shared tuning numbers, kept as compile-time constants in a nested class.
/// </summary>
public static class Constants
{
    public static class constants
    {
        public const float spaceAmount = 10f;
        public const float characterPreviewRotationSpeed = 8f;
    }
}
