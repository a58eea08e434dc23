public static partial class Scenes
{
    static void DesertMap()
    {
    }

    static void SnowMap()
    {
    }
}
