// Stand-in for the bl_ damage-indicator and health HUD assets: the managers keep the local player,
// the indicators (who hit from where) and the health shown; nothing is drawn here.
using System.Collections.Generic;
using UnityEngine;

public class bl_IndicatorManager : MonoBehaviour
{
    static bl_IndicatorManager s_Instance;

    static bl_IndicatorManager()
    {
        EngineLoop.OnReset += () => s_Instance = null;
    }

    /// <summary>The scene's manager (null when the scene has none).</summary>
    public static bl_IndicatorManager GetInstance()
    {
        if (!s_Instance) s_Instance = FindObjectOfType<bl_IndicatorManager>();
        return s_Instance;
    }

    /// <summary>The damage indicators shown since the last revive: the attacker and the hit position.</summary>
    public readonly List<(GameObject sender, Vector3 position)> Indicators = new List<(GameObject, Vector3)>();
    public Transform LocalPlayer { get; private set; }

    void Awake()
    {
        s_Instance = this;
    }

    public void SetLocalPlayer(Transform player) => LocalPlayer = player;

    public void OnRevive() => Indicators.Clear();
}

public static class bl_IndicatorUtils
{
    /// <summary>Shows a damage indicator towards the attacker on the scene's indicator manager.</summary>
    public static void SetIndicator(GameObject sender, Vector3 position)
    {
        bl_IndicatorManager manager = bl_IndicatorManager.GetInstance();
        if (manager) manager.Indicators.Add((sender, position));
    }
}

public class bl_HudDamageManager : MonoBehaviour
{
    static bl_HudDamageManager s_Instance;

    static bl_HudDamageManager()
    {
        EngineLoop.OnReset += () => s_Instance = null;
    }

    /// <summary>The scene's manager (null when the scene has none).</summary>
    public static bl_HudDamageManager GetInstance()
    {
        if (!s_Instance) s_Instance = FindObjectOfType<bl_HudDamageManager>();
        return s_Instance;
    }

    /// <summary>The health shown and its maximum.</summary>
    public float Health { get; private set; }
    public float MaxHealth { get; private set; }

    void Awake()
    {
        s_Instance = this;
    }

    public void SetUp(float health, float maxHealth)
    {
        Health = health;
        MaxHealth = maxHealth;
    }

    public void UpdateHealth(float health) => Health = health;

    public void OnRevive() => Health = MaxHealth;
}

public static class bl_DamageDelegate
{
    /// <summary>Tells the health HUD the local player's health after a hit.</summary>
    public static void OnDamageEvent(float health)
    {
        bl_HudDamageManager manager = bl_HudDamageManager.GetInstance();
        if (manager) manager.UpdateHealth(health);
    }
}
