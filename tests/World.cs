using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A fresh start of the program for each test: no objects, time at zero, saved data in a new folder.
/// </summary>
public static class World
{
    public static string DataPath { get; private set; }

    public static void Fresh()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        EngineLoop.Reset();
    }

    /// <summary>A restart: the objects go, the saved data stays.</summary>
    public static void Restart() => EngineLoop.Reset();
}
