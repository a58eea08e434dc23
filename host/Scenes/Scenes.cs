using System;

/// <summary>
/// The scene table of the build, in the order of RougeGameManager.GameScenes: each scene's name and
/// the builder that creates the objects it holds.
/// </summary>
public static partial class Scenes
{
    public static readonly (string name, Action build)[] All =
    {
        ("GameLoad", GameLoad),
        ("TutorialScene", TutorialScene),
        ("ConnectionScene", ConnectionScene),
        ("SceneLoader", SceneLoader),
        ("MainMenu", MainMenu),
        ("StatsMenu", StatsMenu),
        ("DesertMap", DesertMap),
        ("SnowMap", SnowMap),
    };
}
