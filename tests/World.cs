using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// A fresh start of the program for each test: no objects, time at zero, the game's static fields as
/// at start, saved data in a new folder.
/// </summary>
public static class World
{
    static List<(FieldInfo field, object value)> s_Statics;

    public static string DataPath { get; private set; }

    public static void Fresh()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Restart();
    }

    /// <summary>A restart of the program: the objects and statics go, the saved data stays; the device
    /// speaks English.</summary>
    public static void Restart()
    {
        EngineLoop.Reset();
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        if (s_Statics == null) s_Statics = Snapshot();
        foreach (var (field, value) in s_Statics) field.SetValue(null, value);
    }

    // The game's mutable static fields (singleton instances, guest flags, static events) as the
    // program starts with them.
    static List<(FieldInfo, object)> Snapshot()
    {
        var types = new HashSet<Type>();
        foreach (Type t in typeof(RougeGameManager).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters && !t.IsGenericTypeDefinition) continue;
            if (!t.IsGenericTypeDefinition) types.Add(t);
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && !b.ContainsGenericParameters) types.Add(b);
        }
        var statics = new List<(FieldInfo, object)>();
        foreach (Type t in types)
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
        }
        return statics;
    }
}
